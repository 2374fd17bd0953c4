/*
 * Trigger action that scales an element to Scale around Anchor over Length milliseconds and leaves
 * it at that size. Unlike BounceAction it does not return to 1.
 */
using Xamarin.Forms;

namespace AppPacientes.Triggers
{
    public class ScaleAction : TriggerAction<VisualElement>
    {
        public ScaleAction()
        {
            Anchor = new Point(0.5, 0.5);
            Scale = 1;
            Length = 250;
            Easing = Easing.Linear;
        }

        public Point Anchor { get; set; }

        public double Scale { get; set; }

        public int Length { get; set; }

        [TypeConverter(typeof(EasingTypeConverter))]
        public Easing Easing { get; set; }

        protected override void Invoke(VisualElement visual)
        {
            visual.AnchorX = this.Anchor.X;
            visual.AnchorY = this.Anchor.Y;
            // The returned task is not awaited, so Invoke returns as soon as the animation starts.
            visual.ScaleTo(this.Scale, (uint)this.Length, this.Easing);
        }
    }
}
