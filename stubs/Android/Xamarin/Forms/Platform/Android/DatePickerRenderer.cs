// Stand-in for Xamarin.Forms.Platform.Android.DatePickerRenderer: the native text field of a date picker, whose
// TextLocale is the language of the calendar it opens.
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context)
        {
        }

        protected override EditText CreateNativeControl() => new EditText();
    }
}
