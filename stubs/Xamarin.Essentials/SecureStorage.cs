// Stand-in for Xamarin.Essentials.SecureStorage (Android): values kept in the app's SharedPreferences file
// "<package>.xamarinessentials.securestorage" (the Android Keystore encryption is not reproduced).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static global::Android.Content.ISharedPreferences Compartidas =>
            Platform.AppContext.GetSharedPreferences(Platform.AppContext.PackageName + ".xamarinessentials.securestorage", global::Android.Content.FileCreationMode.Private);

        public static Task<string> GetAsync(string key) => Task.FromResult(Compartidas.GetString(key, null));

        public static Task SetAsync(string key, string value)
        {
            Compartidas.Edit().PutString(key, value).Commit();
            return Task.CompletedTask;
        }
    }
}
