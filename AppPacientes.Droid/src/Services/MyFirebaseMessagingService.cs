/*
 * Exported Firebase messaging service. New tokens go to the shared IPushNotification through
 * RefreshToken. Each data message goes to IPushNotification.NotificationReceived when an activity
 * is current; otherwise its data is stored as the pending notification in shared preferences and
 * shown as a system notification by PushNotificationUtils.Notify.
 */
using Android.App;
using Android.Content;
using AppPacientes.Droid.Helpers;
using AppPacientes.Models.Enums;
using Firebase.Messaging;
using Plugin.CurrentActivity;
using System;
using AppPacientes.Services;
using Xamarin.Forms;
using AppPacientes.Helpers;

namespace AppPacientes.Droid.Services
{
    /// <summary>
    /// The intent filter is the action Firebase uses to deliver messages and tokens to the service.
    /// </summary>
    [Service(Exported = true)][IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private static Context CurrentContext
        {
            get { return global::Android.App.Application.Context; }
        }

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            LogUtils.LogInfo("OnNewToken: " + token);
            try
            {
                // RefreshToken raises OnTokenRefresh with the token; any exception is logged at
                // error level so it does not escape the callback.
                DependencyService.Get<IPushNotification>().RefreshToken(token);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(global::Android.App.Application.Context.Resources.GetString(Resource.String.log_appName), "Excepción al invovar la actualización de token: " + ex);
            }
        }

        private void GuardarNotificacion(string dataString)
        {
            try
            {
                var preferenceKey = CurrentContext.PackageName + CurrentContext.GetString(Resource.String.preferences_file_key);
                ISharedPreferencesEditor preferencesEditor = CurrentContext.GetSharedPreferences(preferenceKey, FileCreationMode.Private).Edit();
                // Only the latest pending notification is kept; a newer one overwrites the older
                // one.
                // Under the key that PreferencesManager.GetPendingNotifications reads at the next start
                // (preferences_file_key makes this the Xamarin.Essentials Preferences file).
                preferencesEditor.PutString(TipoPreferencia.NotificacionPendiente.ToString(), dataString);
                preferencesEditor.Commit();
            }
            catch (Exception ex)
            {
                LogUtils.LogInfo("Excepción al guardar notificación como pendiente: " + ex);
            }
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            // Messages with no data dictionary are dropped before the base call.
            if (message == null || message?.Data == null)
                return;
            base.OnMessageReceived(message);
            if (message != null)
                try
                {
                    LogUtils.LogInfo("OnMessageReceived: " + Helper.DictionaryToString(message?.Data));
                    //si la aplicacion está en primer plano
                    if (CrossCurrentActivity.Current.Activity != null)
                    {
                        LogUtils.LogInfo("OnMessageReceived: Actividad iniciada -> NotificationReceived(message.Data)");
                        // The app then handles the data through the OnNotificationReceived event;
                        // no system notification is shown.
                        DependencyService.Get<IPushNotification>().NotificationReceived(message.Data);
                    }
                    else
                    {
                        LogUtils.LogInfo("OnMessageReceived: Actividad no iniciada, nos guardamos la notificación como pendiente y la mostramos al usuario");
                        var messageDataString = Helper.DictionaryToString(message.Data);
                        // Saved before showing, so the data is kept even when Notify returns early
                        // for silent=true or throws.
                        GuardarNotificacion(messageDataString);
                        PushNotificationUtils.Notify(message.Data);
                    }
                }
                catch (Exception ex)
                {
                    // Catches the wrapped exception Notify throws, which carries its step-by-step
                    // trace.
                    LogUtils.LogInfo("Excepción al mostrar la notificación: " + ex);
                }
        }
    }
}
