// Stand-in for Xamarin.Essentials.AppInfo (Android): opens the app's page of the phone's settings.
using Android.Content;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static void ShowSettingsUI()
        {
            var intent = new Intent(Intent.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + Platform.AppContext.PackageName));
            intent.AddFlags(ActivityFlags.NewTask);
            Platform.AppContext.StartActivity(intent);
        }
    }
}
