// Stand-in for Xamarin.Essentials.Preferences (Android): the app's SharedPreferences file
// "<package>.xamarinessentials" on the phone stand-in.
namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static global::Android.Content.ISharedPreferences Compartidas =>
            Platform.AppContext.GetSharedPreferences(Platform.AppContext.PackageName + ".xamarinessentials", global::Android.Content.FileCreationMode.Private);

        public static string Get(string key, string defaultValue) => Compartidas.GetString(key, defaultValue);

        public static void Set(string key, string value)
        {
            if (value == null)
                Remove(key);
            else
                Compartidas.Edit().PutString(key, value).Apply();
        }

        public static void Remove(string key) => Compartidas.Edit().Remove(key).Apply();
    }
}
