/*
 * Wraps Xamarin.Essentials storage, sending plain strings to Preferences and sensitive ones to
 * SecureStorage asynchronously.
 */
using System;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace AppPacientes.Helpers
{
    public static class SettingsManager
    {
        public static void Set(string key, string value)
        {
            Preferences.Set(key, value);
        }

        public static void Remove(string key)
        {
            Preferences.Remove(key);
        }

        public static async Task SetSecureAsync(string key, string value)
        {
            await SecureStorage.SetAsync(key, value).ConfigureAwait(true);
        }

        /// <summary>
        /// Passing null as the default makes a missing key return null.
        /// </summary>
        public static string Get(string key) => Preferences.Get(key, null);

        public static async Task<string> GetSecureAsync(string key)
        {
            return await SecureStorage.GetAsync(key).ConfigureAwait(true);
        }
    }
}
