// Stand-in for Android.Graphics.ColorFilter, PorterDuffColorFilter and PorterDuff.Mode (Mono.Android).
namespace Android.Graphics
{
    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        /// <summary>
        /// Mode is ignored here; Android blends with it.
        /// </summary>
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }
}
