using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using AppPacientes.Droid.Services;
using AppPacientes.Services;
using Plugin.CurrentActivity;
using DependencyService = Xamarin.Forms.DependencyService;

namespace AppPacientes.Droid
{
    /// <summary>
    /// Aplicación Android: sigue la actividad en primer plano para Plugin.CurrentActivity y registra los servicios de
    /// la plataforma una vez por proceso.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// La actividad en primer plano (MainActivity), o null si la app no está en pantalla.
        /// </summary>
        public static Context CurrentContext => CrossCurrentActivity.Current.Activity;

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this);

            DependencyService.Register<IDeviceInfo, Services.DeviceInfo>();
            DependencyService.Register<IDeviceLog, DeviceLog>();
            DependencyService.Register<IFileHandler, FileHandler>();
            DependencyService.Register<IGeolocator, Geolocator>();
            DependencyService.Register<IInputService, InputService>();
            DependencyService.Register<INetworking, Networking>();
            DependencyService.Register<IPushNotification, PushNotification>();
            DependencyService.Register<IScreenHelper, ScreenHelper>();
            DependencyService.Register<IToastMessage, ToastMessage>();
        }
    }
}
