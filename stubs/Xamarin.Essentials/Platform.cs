// Stand-in for Xamarin.Essentials.Platform (Android): the current activity (kept through the application's
// activity lifecycle callbacks) and the answers to permission requests.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static readonly Dictionary<int, TaskCompletionSource<Permission[]>> _peticiones = new Dictionary<int, TaskCompletionSource<Permission[]>>();
        static Seguimiento _seguimiento;

        public static Activity CurrentActivity { get; private set; }

        public static Context AppContext => Application.Context;

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            if (_seguimiento == null)
                activity.Application.RegisterActivityLifecycleCallbacks(_seguimiento = new Seguimiento());
        }

        /// <summary>
        /// Xamarin.Essentials passes this result on to Permissions. This stub only completes the
        /// task that PedirPermisos left under the same request code. It ignores the permissions
        /// argument and drops any code it does not hold.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (_peticiones.TryGetValue(requestCode, out var peticion))
            {
                _peticiones.Remove(requestCode);
                peticion.TrySetResult(grantResults);
            }
        }

        internal static Task<Permission[]> PedirPermisos(string[] permisos)
        {
            var codigo = _peticiones.Count + 1000;
            var peticion = _peticiones[codigo] = new TaskCompletionSource<Permission[]>();
            AndroidX.Core.App.ActivityCompat.RequestPermissions(CurrentActivity, permisos, codigo);
            return peticion.Task;
        }

        class Seguimiento : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => CurrentActivity = activity;

            public void OnActivityResumed(Activity activity) => CurrentActivity = activity;

            public void OnActivityDestroyed(Activity activity)
            {
                if (CurrentActivity == activity)
                    CurrentActivity = null;
            }

            public void OnActivityPaused(Activity activity)
            {
            }

            public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
            {
            }

            public void OnActivityStarted(Activity activity)
            {
            }

            public void OnActivityStopped(Activity activity)
            {
            }
        }
    }
}
