/*
 * Trigger action that fades an element to Opacity over Length milliseconds with the SpringIn
 * easing. The default Opacity of 1 gives no visible change on an element that is already fully
 * opaque.
 */
using System;
using Xamarin.Forms;

namespace AppPacientes.Triggers
{
    public class FadeAction : TriggerAction<VisualElement>
    {
        public FadeAction()
        {
            this.Opacity = 1;
            this.Length = 100;
            this.Easing = Easing.SpringIn;
        }

        public double Opacity { get; set; }
        public int Length { get; set; }

        [TypeConverter(typeof(EasingTypeConverter))]
        public Easing Easing { get; set; }

        protected override async void Invoke(VisualElement visual)
        {
            try
            {
                // ConfigureAwait(false) lets the code after the await, such as the error log, run
                // away from the UI thread.
                await visual.FadeTo(this.Opacity, (uint)this.Length, this.Easing).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Invoke is async void, so the exception is logged here rather than raised to the
                // caller.
                Debug.Logger.LogError("Error al invocar acción FadeTo: " + ex.ToString(), null, nameof(Invoke));
            }
        }
    }
}
