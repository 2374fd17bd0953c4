using AppPacientes.Debug;
using AppPacientes.Models.Enums;
using AppPacientes.Services;
using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.Util;
using System;
using Xamarin.Essentials;
using AndroidOs = Android.OS;

namespace AppPacientes.Droid.Services {
    /// <summary>
    /// Android implementation of IDeviceInfo. Permission types arrive as plain integers from shared
    /// code.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// Permission type that is answered through the notification manager instead of a runtime
        /// permission.
        /// </summary>
        private const int NOTIFICATIONS_PERMISSION = (int)Permiso.PushNotification;

        /// <summary>
        /// Obtiene la cadena con el permiso Android necesario para el tipo de permiso (ningún tipo tiene permiso asociado)
        /// </summary>
        /// <param name="permission">Tipo de permiso</param>
        /// <returns>Cadena con el permiso android o null</returns>
        private string GetAndroidPermission(int permission)
        {
            // No type maps to an Android permission, so every type except notifications reports
            // false.
            return null;
        }

        /// <summary>
        /// Indica si el dispositivo cuenta con los permisos indicados
        /// </summary>
        /// <param name="permission">Permiso</param>
        /// <returns>TRUE or FALSE</returns>
        public bool CheckPermission(int permission)
        {
            bool result = false;
            try
            {
                //Añadimos la comprobacion en caso de ser una notificacion, asi de paso funciona en
                //android Oreo donde no hay varibale global de permisos para noficaciones
                if (permission == NOTIFICATIONS_PERMISSION)
                {
                    // Notification access is a per-app setting rather than a runtime permission,
                    // so this check also works on Oreo and later.
                    var notificationManager = NotificationManagerCompat.From(CurrentContext.GetContext);
                    return notificationManager.AreNotificationsEnabled();
                }

                string permissions = GetAndroidPermission(permission);
                if (permissions != null)
                    result = ContextCompat.CheckSelfPermission(CurrentContext.GetContext, permissions) == Permission.Granted;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method falls back to returning false.
                Logger.LogFatal($"Excepcion al comprobar permisos de tipo: {permission}", ex, "CheckPermission");
            }
            return result;
        }

        /// <summary>
        /// Obtiene el Id del dispositivo
        /// </summary>
        /// <returns>Id del Dispositivo</returns>
        public string GetDeviceId()
        {
            // Every call produces a new value, so callers that need a stable id must keep the
            // first one.
            return GetFallbackId();
        }

        /// <summary>
        /// Método que se utilizará como fallback en el caso que no se pueda obtener el ID de la instalación
        /// </summary>
        /// <returns>ID sustitutivo</returns>
        private string GetFallbackId()
        {
            try
            {
                return UUID.RandomUUID().ToString();
            }
            catch
            {
                // If UUID generation throws, a timestamp id is used instead, e.g.
                // "04-202401311530451234" (ffff adds four sub-second digits).
                return "04-" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
            }
        }

        /// <summary>
        /// Indica si el dispositivo puede hacer llamadas y recibir SMS
        /// </summary>
        /// <returns>TRUE si tiene telefonía</returns>
        public bool HasTelephony()
        {
            return CurrentContext.GetContext.PackageManager.HasSystemFeature(PackageManager.FeatureTelephony);
        }

        /// <summary>
        /// Mata el proceso de la aplicación
        /// </summary>
        public void KillApp()
        {
            try
            {
                // Ends the whole process at once; nothing after this call runs if it succeeds.
                AndroidOs.Process.KillProcess(AndroidOs.Process.MyPid());
            }
            catch (Exception ex)
            {
                Helpers.LogUtils.LogInfo(string.Format("Excepción al matar la app {0}", ex));
            }
        }

        /// <summary>
        /// Comprueba si los servicios de play están disponibles
        /// </summary>
        /// <returns>TRUE si están disponibles</returns>
        public bool CheckGooglePlayServices()
        {
            var result = false;
            try
            {
                // Only ConnectionResult.Success counts as available; codes that need an update or
                // are missing give false.
                result = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(CurrentContext.GetContext) == Android.Gms.Common.ConnectionResult.Success;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Excepcion al comprobar la disponibilidad de Google Play Services: " + ex);
            }
            return result;
        }
    }
}
