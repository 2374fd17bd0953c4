// Stand-in for Android.App.Activity (Mono.Android): a screen of the app, driven through its lifecycle by the
// device (Dispositivo.Actividades), which dispatches each step to the application's lifecycle callbacks.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public Application Application => (Application)Application.Context;

        public Views.Window Window { get; } = new Views.Window();

        public Views.View CurrentFocus => Window.DecorView.Focused;

        /// <summary>
        /// An override that skips base only silences the callbacks here; real Android throws
        /// SuperNotCalledException when a lifecycle method such as OnCreate does not call through
        /// to base.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) =>
            Application.Despachar(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application.Despachar(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application.Despachar(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application.Despachar(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application.Despachar(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application.Despachar(c => c.OnActivityDestroyed(this));

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults)
        {
        }

        public void Finish()
        {
            Dispositivo.Actividades.Terminar(this);
        }

        internal void Crear(Bundle estado) => OnCreate(estado);

        internal void Iniciar() => OnStart();

        internal void Reanudar() => OnResume();

        internal void Pausar() => OnPause();

        internal void Parar() => OnStop();

        internal void Destruir() => OnDestroy();

        internal void NuevoIntent(Intent intent) => OnNewIntent(intent);
    }
}
