// Stand-in for Android.OS.Environment (Mono.Android): the external storage is always mounted.
namespace Android.OS
{
    public static class Environment
    {
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;
    }
}
