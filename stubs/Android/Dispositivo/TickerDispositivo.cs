// Stand-in for Xamarin.Forms' Android ticker: while animations run, a signal every 16 ms on the main thread,
// so animations (and the awaits on them) finish in real time.
using System.Threading;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public class TickerDispositivo : Ticker
    {
        Timer _temporizador;

        protected override void EnableTimer() =>
            _temporizador = new Timer(_ => Proceso.Hilo.Encolar(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            _temporizador?.Dispose();
            _temporizador = null;
        }
    }
}
