// Stand-in for Android.OS.Process (Mono.Android): killing the app's own process ends it on the device.
namespace Android.OS
{
    public static class Process
    {
        public static int MyPid() => 1;

        public static void KillProcess(int pid) => Dispositivo.Proceso.Terminar();
    }
}
