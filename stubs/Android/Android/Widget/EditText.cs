// Stand-in for Android.Widget.EditText (Mono.Android): the native text field behind an entry or a date picker.
namespace Android.Widget
{
    public class EditText : Views.View
    {
        public Java.Util.Locale TextLocale { get; set; } = Java.Util.Locale.Default;
    }
}
