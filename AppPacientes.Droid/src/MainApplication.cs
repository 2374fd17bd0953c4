using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace AppPacientes.Droid
{
    /// <summary>
    /// Aplicación Android: sigue la actividad en primer plano para Plugin.CurrentActivity.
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
        }
    }
}
