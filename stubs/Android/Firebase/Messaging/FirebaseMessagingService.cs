// Stand-in for Firebase.Messaging.FirebaseMessagingService: the app's service that Firebase hands new tokens
// and data messages to (Dispositivo.Mensajeria).
namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string p0)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}
