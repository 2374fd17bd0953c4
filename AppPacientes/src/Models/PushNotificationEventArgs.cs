/*
 * Carries a push notification's token and its key-value data to whoever handles the event.
 */
using System;
using System.Collections.Generic;

namespace AppPacientes.Models
{
    public class PushNotificationEventArgs : EventArgs
    {
        public string Token { get; set; }

        public IDictionary<string, string> NotificationData { get; set; }
    }
}
