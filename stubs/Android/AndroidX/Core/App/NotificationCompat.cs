// Stand-in for AndroidX.Core.App.NotificationCompat: builds the notification the app posts (channel, title,
// text and the intent sent when it is tapped; the rest of the look is accepted and not kept).
namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification _notificacion = new Android.App.Notification();

            public Builder(Android.Content.Context context, string channelId)
            {
                _notificacion.Canal = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _notificacion.Titulo = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notificacion.Texto = text;
                return this;
            }

            public Builder SetContentIntent(Android.App.PendingIntent intent)
            {
                _notificacion.Intent = intent.Intent;
                return this;
            }

            public Builder SetPriority(int priority) => this;

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetVibrate(long[] pattern) => this;

            public Builder SetGroupSummary(bool groupSummary) => this;

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetSound(Android.Net.Uri sound) => this;

            public Builder SetGroup(string groupKey) => this;

            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) => this;

            public Builder SetStyle(Style style) => this;

            public Builder SetVisibility(int visibility) => this;

            /// <summary>
            /// Hands out the builder's own instance, so later setter calls also change
            /// notifications already built; AndroidX makes a new Notification on each Build.
            /// </summary>
            public Android.App.Notification Build() => _notificacion;
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) => this;
        }
    }
}
