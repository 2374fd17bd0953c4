// Stand-in for Firebase.Messaging.RemoteMessage: a data message.
using System.Collections.Generic;

namespace Firebase.Messaging
{
    /// <summary>
    /// Keeps the data map it is given and returns it unchanged from Data.
    /// </summary>
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }
}
