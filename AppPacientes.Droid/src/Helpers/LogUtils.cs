/*
 * Writes an info-level Android log entry whose tag is the log_appName string resource.
 */
using Android.Util;

namespace AppPacientes.Droid.Helpers
{
    public static class LogUtils
    {
        public static void LogInfo(string texto)
        {
            Log.Info(global::Android.App.Application.Context.Resources.GetString(Resource.String.log_appName), texto);
        }

    }
}
