// Stand-in for Android.OS.Looper (Mono.Android): the main looper is the device's main thread.
namespace Android.OS
{
    public class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();

        public static Looper MyLooper() => Dispositivo.Proceso.Hilo.EsEsteHilo ? MainLooper : null;
    }
}
