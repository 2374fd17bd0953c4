// Stand-in for Firebase.Messaging.FirebaseMessaging: the installation's token (made on first use, kept in the
// app-data folder, announced to the app's messaging service through OnNewToken) and topic subscriptions.
namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task(() => new Java.Lang.String(Dispositivo.Mensajeria.Token()));

        public Android.Gms.Tasks.Task SubscribeToTopic(string topic) => new Android.Gms.Tasks.Task(() =>
        {
            Dispositivo.Mensajeria.Suscribir(topic);
            return null;
        });
    }
}
