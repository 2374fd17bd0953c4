// Stand-in for Xamarin.Forms.Platform.Android.Forms: Init puts the phone's platform services under Xamarin.Forms
// (Device.PlatformServices, device info, system resources, ticker) and registers the renderers, effects and
// dependencies that the app's assemblies export, as the Android platform does.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new Dispositivo.ServiciosForms();
            Device.Info = new Dispositivo.InfoPantalla();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Dispositivo.RecursosSistema());
            Ticker.SetDefault(new Dispositivo.TickerDispositivo());
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}
