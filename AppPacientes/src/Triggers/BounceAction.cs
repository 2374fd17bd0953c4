/*
 * Trigger action that scales an element to Scale around Anchor and then back to its normal size,
 * each step taking Length milliseconds. With Scale 1.2 and Length 250 the element grows for 250 ms
 * and shrinks for 250 ms, 500 ms in all; the default Scale of 1 shows no movement until it is set.
 */
using Xamarin.Forms;

namespace AppPacientes.Triggers
{
    public class BounceAction : TriggerAction<VisualElement>
    {
        public BounceAction()
        {
            Anchor = new Point(0.5, 0.5);
            Scale = SCALE_DEFAULT;
            Length = 250;
            Easing = Easing.Linear;
        }

        const int SCALE_DEFAULT = 1;

        public Point Anchor { get; set; }

        public double Scale { get; set; }

        public int Length { get; set; }

        [TypeConverter(typeof(EasingTypeConverter))]
        public Easing Easing { get; set; }

        protected override async void Invoke(VisualElement visual)
        {
            try
            {
                // The anchor is set before scaling so that the growth happens around that point;
                // (0.5, 0.5) is the centre.
                visual.AnchorX = this.Anchor.X;
                visual.AnchorY = this.Anchor.Y;
                await visual.ScaleTo(this.Scale, (uint)this.Length, this.Easing);
                // The second step always returns to 1, whatever scale the element had before.
                await visual.ScaleTo(1, (uint)this.Length, this.Easing);
            }
            catch (System.Exception ex)
            {
                // Invoke is async void, so an exception left uncaught here would be raised on the
                // calling context; it is logged instead.
                Debug.Logger.LogError("Error al invocar acción ScaleTo: " + ex.ToString(), null, nameof(Invoke));
            }
        }
    }
}
