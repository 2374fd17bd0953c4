// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: hosts the Xamarin.Forms application in
// the activity: its lifecycle (start, sleep, resume), app links arriving in VIEW intents, alerts and action
// sheets (shown by the device), and the back button (to the modal on top or the main page).
using System;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Xamarin.Forms.Application _application;
        bool _arrancada;

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            Dispositivo.Dialogos.Suscribir(this);
            ComprobarEnlace(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_arrancada)
                _application?.SendStart();
            else
                _application?.SendResume();
            _arrancada = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            ComprobarEnlace(intent);
        }

        protected override void OnDestroy()
        {
            Dispositivo.Dialogos.Anular(this);
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            var arriba = _application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application?.MainPage;
            if (arriba == null || !arriba.SendBackButtonPressed())
                base.OnBackPressed();
        }

        void ComprobarEnlace(Intent intent)
        {
            if (intent?.Action == Intent.ActionView && intent.Data != null)
                _application?.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
        }
    }
}
