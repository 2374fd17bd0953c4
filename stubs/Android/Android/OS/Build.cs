// Stand-in for Android.OS.Build (Mono.Android): the phone stand-in's make, model and Android version (13, API 33).
namespace Android.OS
{
    public static class Build
    {
        public static string Manufacturer => "Dispositivo";

        public static string Model => "Telefono de pruebas";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;

            public static string Release => "13";
        }
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16,
        Lollipop = 21,
        O = 26,
        Tiramisu = 33
    }
}
