using System.Threading;
using Android.Content;
using Java.Util;
using Xamarin.Forms.Platform.Android;

namespace AppPacientes.Droid.CustomRenderers
{
    public class OverrideDatePickerRenderer : DatePickerRenderer
    {
        void SetCurrentCulture()
        {
            try
            {
                // Uses only the two-letter language of the UI culture, e.g. "es" from "es-ES".
                var l = new Locale(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                // Control may still be null before the base handler creates it. The exception is
                // swallowed, and the locale is then not applied.
                this.Control.TextLocale = l;
            }
            catch
            {
            }
        }

        public OverrideDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            // Runs before the base call, so on the first element change Control usually does not
            // exist yet.
            SetCurrentCulture();

            base.OnElementChanged(e);
        }
    }
}
