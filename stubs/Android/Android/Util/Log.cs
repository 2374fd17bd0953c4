// Stand-in for Android.Util.Log (Mono.Android): logcat, written to the app-data folder's logcat.txt.
using System;
using System.IO;

namespace Android.Util
{
    public static class Log
    {
        static readonly object _bloqueo = new object();

        public static int Info(string tag, string msg) => Escribir("I", tag, msg);

        public static int Error(string tag, string msg) => Escribir("E", tag, msg);

        static int Escribir(string nivel, string tag, string msg)
        {
            lock (_bloqueo)
                File.AppendAllText(Path.Combine(Dispositivo.Proceso.CarpetaDatos, "logcat.txt"), $"{DateTime.Now:HH:mm:ss.fff} {nivel}/{tag}: {msg}{System.Environment.NewLine}");
            // Always 0 here; Android returns the number of bytes written.
            return 0;
        }
    }
}
