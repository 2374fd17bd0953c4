/*
 * Android implementation of IPushNotification: InitializePushNotifications creates the
 * notification channel and asks Firebase for the token, and MyFirebaseMessagingService calls
 * RefreshToken and NotificationReceived, which raise OnTokenRefresh and OnNotificationReceived
 * with PushNotificationEventArgs.
 */
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using AppPacientes.Droid;
using AppPacientes.Droid.Helpers;
using AppPacientes.Models;
using Firebase.Messaging;
using System;
using System.Collections.Generic;
using AppPacientes.Services;
using Xamarin.Forms;

namespace AppPacientes.Droid.Services
{

    public class PushNotification: IPushNotification
    {
        public PushNotification() { }

        public event EventHandler OnTokenRefresh;
        public event EventHandler OnNotificationReceived;

        public void InitializePushNotifications()
        {
            {
                try
                {
                    // Channels are created first, since Android O and later need one before a
                    // notification can be posted.
                    PushNotificationUtils.CreateNotificationChannels();

                    // With as, a current context that is not a MainActivity gives null; the
                    // MainActivity is the listener that receives the token.
                    MainActivity mainActivity = MainApplication.CurrentContext as MainActivity;
                    FirebaseMessaging.Instance.GetToken().AddOnSuccessListener(mainActivity);
                }
                catch (Exception ex)
                {
                    LogUtils.LogInfo("Excepción al inicializar la instancia de Firebase:\n" + ex);
                }
            }
        }

        public void SubscribeToTopic(string topic)
        {
            PushNotificationUtils.SubscribeToTopic(topic);
        }


        public void RefreshToken(string token)
        {
            OnTokenRefresh?.Invoke(this, new PushNotificationEventArgs
            {
                Token = token
            });
        }

        public void NotificationReceived(IDictionary<string, string> message)
        {
            LogUtils.LogInfo("PushNotification -> NotificationReceived");
            OnNotificationReceived?.Invoke(this, new PushNotificationEventArgs
            {
                NotificationData = message
            });
        }

        public void DisplayNotification(string title, string body, IDictionary<string, string> message = null)
        {
            // Title and text come from the dictionary's title and body entries; with a null
            // dictionary Notify shows nothing.
            PushNotificationUtils.Notify(message);
        }
    }
}
