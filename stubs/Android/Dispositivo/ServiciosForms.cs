// Stand-in for Xamarin.Forms' Android platform services (Device.PlatformServices): the main looper, timers,
// the ticker, the assemblies of the process, named sizes, and a rough native size for views (the phone's
// screen is text, so a view measures by its text).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    /// <summary>
    /// Main-thread work and timer ticks both go to the process's one queue. A timer re-arms only
    /// while its callback returns true.
    /// </summary>
    public class ServiciosForms : IPlatformServices
    {
        public bool IsInvokeRequired => !Proceso.Hilo.EsEsteHilo;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whereas Android follows the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Proceso.Hilo.Encolar(action);

        public Ticker CreateTicker() => new TickerDispositivo();

        public Assembly[] GetAssemblies() => Proceso.Ensamblados();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var cliente = new HttpClient())
                return new MemoryStream(await cliente.GetByteArrayAsync(uri).ConfigureAwait(false));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) =>
            Android.App.Application.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(uri.AbsoluteUri)));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer temporizador = null;
            temporizador = new Timer(_ => Proceso.Hilo.Encolar(() =>
            {
                if (callback())
                    temporizador.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    temporizador.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Actividades.Actual?.Finish();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // The size comes only from the text, at 8 per character and 20 per line: 10 characters
            // give 80 by 20, 60 with no width limit give 360 by 40, and no text gives 40 by 20.
            var texto = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Editor)?.Text ?? "";
            var ancho = Math.Min(Math.Max(texto.Length * 8, 40), double.IsInfinity(widthConstraint) ? 360 : widthConstraint);
            var lineas = Math.Max(1, Math.Ceiling(texto.Length * 8 / Math.Max(ancho, 1)));
            return new SizeRequest(new Size(ancho, lineas * 20), new Size(40, 20));
        }
    }
}
