// Stand-in for Xamarin.Essentials.FileSystem (Android): the app's cache folder.
namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Platform.AppContext.CacheDir.AbsolutePath;
    }
}
