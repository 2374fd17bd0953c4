// Stand-in for Android.OS.Handler (Mono.Android): posts work to the main looper.
using System;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            Dispositivo.Proceso.Hilo.Encolar(action);
            return true;
        }
    }
}
