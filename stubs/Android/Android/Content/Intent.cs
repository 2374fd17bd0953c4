// Stand-in for Android.Content.Intent (Mono.Android): an action, its data and extras; started through
// Context.StartActivity.
using System;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        public Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public string Package { get; set; }

        /// <summary>La actividad de la app a la que va dirigido, si la hay.</summary>
        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// Never null and handed out live here, so writes through it reach the intent; Android's
        /// Extras is null until an extra is set and otherwise a copy.
        /// </summary>
        public OS.Bundle Extras { get; } = new OS.Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name) => Extras.GetString(name);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NoHistory = 0x40000000,
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        NewDocument = 0x80000
    }
}
