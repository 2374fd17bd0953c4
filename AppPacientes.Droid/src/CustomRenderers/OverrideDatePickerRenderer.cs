/*
 * Registered as the renderer for every Xamarin.Forms DatePicker, it keeps the base Android
 * renderer and then sets the native control's text locale from the current UI culture.
 */
using System.Threading;
using Android.Content;
using Java.Util;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(AppPacientes.Droid.CustomRenderers.OverrideDatePickerRenderer))]

namespace AppPacientes.Droid.CustomRenderers
{
    public class OverrideDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Builds the locale from the two-letter language only, so es-ES gives es; any failure,
        /// such as a null Control, is swallowed and the control keeps its default locale.
        /// </summary>
        void SetCurrentCulture()
        {
            try
            {
                var locale = new Java.Util.Locale(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                this.Control.TextLocale = locale;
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
            base.OnElementChanged(e);

            // After the base call, which creates Control; before it the locale was never applied.
            SetCurrentCulture();
        }
    }
}
