using System;
using System.Collections.Generic;

namespace AppPacientes.Services
{
    public interface IPushNotification
    {
        /// <summary>
        /// Raised when a new push token is available, which should then be sent to the backend.
        /// </summary>
        event EventHandler OnTokenRefresh;

        event EventHandler OnNotificationReceived;

        /// <summary>
        /// Solicita actualizar o generar un nuevo token de notificaciones push
        /// </summary>
        /// <param name="token"></param>
        void RefreshToken(string token);
        void NotificationReceived(IDictionary<string, string> message);
        void InitializePushNotifications();
        /// <summary>
        /// The message dictionary is keyed by the PushNotification constants.
        /// </summary>
        void DisplayNotification(string? title, string? body, IDictionary<string, string> message = null);
        void SubscribeToTopic(string topic);
    }
}
