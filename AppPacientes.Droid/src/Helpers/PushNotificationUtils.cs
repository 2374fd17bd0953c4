using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Graphics;
using Android.Media;
using AndroidX.Core.App;
using Android.OS;
using AppPacientes.Helpers;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppPacientes.Droid.Helpers
{
    public static class PushNotificationUtils
    {
        /// <summary>
        /// Milliseconds; used for both the pauses and the buzzes of the pattern.
        /// </summary>
        private const int VIBRATION_DURATION = 500;

        /// <summary>
        /// Inicializa los canales de notificaciones para android O
        /// </summary>
        public static void CreateNotificationChannels()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationManager notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService);
                // Removes the FCM default low-importance channel so that only the app channel
                // remains in settings.
                notificationManager.DeleteNotificationChannel("fcm_low_importance_channel_id");
                
                // Channel importance is fixed once created; later changes to High here do not
                // alter an existing channel.
                using (var notificationChannel = new NotificationChannel(CurrentContext.GetString(Resource.String.notification_channel_id),
                                                                         CurrentContext.GetString(Resource.String.notification_channel_name),
                                                                         NotificationImportance.High))
                {
                    notificationChannel.Description = CurrentContext.GetString(Resource.String.notification_channel_description);
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }
            }
        }

        /// <summary>
        /// Indica el context actual de ejecucion
        /// </summary>
        private static Context CurrentContext
        {
            get { return global::Android.App.Application.Context; }
        }

        /// <summary>
        /// Obtiene las preferencias guardadas en el dispositivo
        /// </summary>
        /// <returns></returns>
        public static PreferencesModel GetPreferences()
        {
            PreferencesModel result = new PreferencesModel();
            try
            {
                // Same file name as in MyFirebaseMessagingService.GuardarNotificacion.
                var preferenceKey = CurrentContext.PackageName + CurrentContext.GetString(Resource.String.preferences_file_key);
                ISharedPreferences sharedPreferences = CurrentContext.GetSharedPreferences(preferenceKey, FileCreationMode.Private);
                // A missing key throws, and the catch then returns a default PreferencesModel.
                // The key under which PreferencesManager saves the preferences model.
                string preferences = sharedPreferences.All[TipoPreferencia.Preferencias.ToString()] as string;

                result = JsonParser.Deserialize<PreferencesModel>(preferences, "GetPreferences");
            }
            catch (Exception ex)
            {
                LogUtils.LogInfo("Excepción al obtener preferencias en el dispositivo: " + ex);
            }

            return result;
        }

        /// <summary>
        /// Nos suscribimos al grupo que nos indiquen
        /// </summary>
        /// <param name="topic">Grupo</param>
        public static void SubscribeToTopic(string topic)
        {
            FirebaseMessaging.Instance.SubscribeToTopic(topic);
        }

        /// <summary>
        /// Muestra una notificación para la notificación proporcionada
        /// </summary>
        /// <param name="data"></param>
        public static void Notify(IDictionary<string, string> data)
        {
            // A null dictionary is logged and ignored.
            LogUtils.LogInfo($"[{nameof(Notify)}]. Recibida notificación con data: {data}");
            if (data == null)
                return;

            string infotrace = string.Empty;

            try
            {
                // infotrace collects the steps so that the rethrown exception shows how far
                // building got.
                infotrace += $"Datos entrada: {JsonParser.Serialize(data, null, nameof(Notify))}\n";
            }
            catch { }

            try
            {
                // A missing "silent" key throws and is only logged, so the notification is still
                // shown. silent=true suppresses it.
                if (bool.TryParse(data["silent"], out var silent) && silent)
                    return;
            }
            catch (Exception ex)
            {
                LogUtils.LogInfo($"{nameof(Notify)}. Excepcion al comprobar parametro Silent de data: {ex}");
            }

            try
            {
                // Random id from 1 to 99: two notifications with the same id replace each other,
                // and the id also keys the PendingIntent.
                var notificationId = new Random().Next(1, 100);
                infotrace += $"NotificationId {notificationId}. Preparamos el intent de lanzamiento";
                //Preparamos un intent a la aplicación, añadiendo los datos proporcionados a la entrada
                Intent intent = CurrentContext.PackageManager.GetLaunchIntentForPackage(CurrentContext.PackageName);
                //Le indicamos el flag con el que iniciar la aplicación por si ya se encuentra iniciada, para recibir el intent de nuevo en el livecycle
                intent.AddFlags(ActivityFlags.ClearTop);

                try
                {
                    foreach (var key in data.Keys)
                    {
                        // Every data entry goes into an extra so that the launched activity can
                        // read the payload.
                        intent.PutExtra(key, data[key]);
                    }
                }
                catch (Exception ex)
                {
                    infotrace += $"\nSe produjo una excepción al pasarle los datos Extra al intent:\n{ex.Message}";
                }

                infotrace += $"\nObtenemos un PendingIntent activity a partir del intent que acabamos de crear";
                // Immutable is required for PendingIntents targeting Android 12; OneShot makes the
                // intent usable once.
                var pendingIntent = PendingIntent.GetActivity(CurrentContext, notificationId, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

                infotrace += $"\nPreparando vibración";
                // Pattern alternates off and on: wait 500, vibrate 500, wait 500, and so on.
                long[] vibrationPattern = { VIBRATION_DURATION, VIBRATION_DURATION, VIBRATION_DURATION, VIBRATION_DURATION, VIBRATION_DURATION };

                infotrace += $"\nPreparando sonido";
                Android.Net.Uri notificationSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);


                // Missing "title" or "body" throws KeyNotFoundException, which is rethrown below
                // with the trace.
                var title = data["title"];
                var message = data["body"];

                infotrace += $"Montando la notificación con el builder";
                var channelId = CurrentContext.Resources.GetString(Resource.String.notification_channel_id);
                using (var notificationBuilder = new NotificationCompat.Builder(CurrentContext, channelId))
                {
                    notificationBuilder
                        .SetPriority((int)NotificationPriority.High) //Indicamos que le saldrá en pantalla
                        .SetSmallIcon(Resource.Drawable.ic_stat_appnotification)
                        .SetContentTitle(title)
                        .SetContentText(message)
                        .SetVibrate(vibrationPattern)
                        .SetGroupSummary(true)
                        .SetAutoCancel(true)
                        .SetContentIntent(pendingIntent)
                        .SetSound(notificationSound);

                    infotrace += $"\nEstablecemos tag group.";
                    //let's assume this is your action status tag that you received from the information, all you need to do there is pass it to the group when you build the notification message, that way, the active notifications will be grouped in the notification tray.
                    var tag = CurrentContext.Resources.GetString(Resource.String.log_appName);
                    try
                    {
                        // Defaults to the app name when the payload has no
                        // "action_notification_tag".
                        tag = data["action_notification_tag"];
                    }
                    catch { }
                    notificationBuilder.SetGroup(tag);

                    //Si es capaz de obtener el icono como imagen lo establece
                    infotrace += $"\nEstablecemos large icon.";
                    Bitmap largeIcon = null;
                    try
                    {
                        largeIcon = BitmapFactory.DecodeResource(CurrentContext.Resources, Resource.Drawable.icon_login);
                        notificationBuilder.SetLargeIcon(largeIcon);
                    }
                    catch { }

                    // BigTextStyle shows the full body when the notification is expanded.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                    {
                        //Soporta estilo de notificacion con subtitular la notificacion [SubText]
                        infotrace += $"\nSDK >= JellyBean, estilo BigText";
                        using (var style = new NotificationCompat.BigTextStyle())
                        {
                            style.BigText(message);
                            notificationBuilder.SetStyle(style);
                        }
                    }

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        infotrace += $"\nSDK >= Lollipop, visibilidad privada";
                        //Soporta la visibilidad privada de la notificacion
                        notificationBuilder.SetVisibility((int)NotificationVisibility.Private);
                    }

                    infotrace += $"\nObtenemos el NotificacionManager y mostramos la notificacion";
                    //Obtenemos el notifaction manager y le pedimos que lance nuestra notificacion
                    var notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService);
                    var notificationTag = CurrentContext.GetString(Resource.String.log_tag);
                    // The notification is identified by tag plus id, so only an id collision under
                    // the same tag replaces one.
                    notificationManager.Notify(notificationTag, notificationId, notificationBuilder.Build());
                }
            }
            catch (Exception ex)
            {
                //Si se ha producido cualquier excepción lo notificamos
                throw new System.Exception($"Excepción al mostrar la notificacion. Debug notificacion: {infotrace}", ex);
            }
        }
    }
}
