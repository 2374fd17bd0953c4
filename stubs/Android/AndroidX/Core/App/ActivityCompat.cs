// Stand-in for AndroidX.Core.App.ActivityCompat: asks the phone for runtime permissions and hands the answer
// back to the activity, as Android does through OnRequestPermissionsResult.
using System.Linq;
using Android.App;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var resultados = permissions.Select(Dispositivo.Permisos.Pedir).ToArray();
            Dispositivo.Proceso.Hilo.Encolar(() => activity.OnRequestPermissionsResult(requestCode, permissions, resultados));
        }
    }
}
