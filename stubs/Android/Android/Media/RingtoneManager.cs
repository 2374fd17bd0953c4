// Stand-in for Android.Media.RingtoneManager (Mono.Android): the default notification sound.
namespace Android.Media
{
    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/notification_sound");
    }

    public enum RingtoneType
    {
        Notification = 2
    }
}
