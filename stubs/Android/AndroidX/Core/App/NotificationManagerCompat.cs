// Stand-in for AndroidX.Core.App.NotificationManagerCompat: whether the user lets the app post notifications
// (the device's permission setting).
namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Android.Content.Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => Dispositivo.Proceso.ConcederPermisos;
    }
}
