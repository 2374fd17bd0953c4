// Stand-in for Xamarin.Essentials.Vibration (Android): the phone stand-in shows the vibration.
using System;

namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration) => Dispositivo.Proceso.Avisar($"El teléfono vibra {duration.TotalMilliseconds} ms");
    }
}
