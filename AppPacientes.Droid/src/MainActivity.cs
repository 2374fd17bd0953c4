using Android.App;
using Android.Content.PM;
using Android.Gms.Tasks;
using Android.OS;
using AppPacientes.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AppPacientes.Droid
{
    /// <summary>
    /// Actividad lanzadora: inicia Xamarin.Essentials y Xamarin.Forms y carga la App. Recibe el token de Firebase que
    /// pide PushNotification (IOnSuccessListener).
    /// </summary>
    [Activity(Label = "AppPacientes", Icon = "@drawable/icon_login", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity, IOnSuccessListener
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Token de Firebase pedido en PushNotification.InitializePushNotifications.
        /// </summary>
        public void OnSuccess(Java.Lang.Object result)
        {
            DependencyService.Get<IPushNotification>().RefreshToken(result.ToString());
        }
    }
}
