// Stand-in for Xamarin.Essentials.DeviceInfo (Android): Android.OS.Build of the phone stand-in.
using Android.OS;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string Model => Build.Model;

        public static string Manufacturer => Build.Manufacturer;

        /// <summary>
        /// Always Build.Model in this stub, unlike Xamarin.Essentials, which first tries the device
        /// name set on the phone.
        /// </summary>
        public static string Name => Build.Model;

        public static string VersionString => Build.VERSION.Release;
    }
}
