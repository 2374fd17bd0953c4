// Stand-in for Android.App.PendingIntent (Mono.Android): an intent the phone sends later for the app.
using System;

namespace Android.App
{
    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Content.Intent intent)
        {
            Intent = intent;
        }

        internal Content.Intent Intent { get; }

        public static PendingIntent GetActivity(Content.Context context, int requestCode, Content.Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        Immutable = 0x4000000
    }
}
