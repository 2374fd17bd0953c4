// Stand-in for Android.Widget.ImageView (Mono.Android).
namespace Android.Widget
{
    public class ImageView : Views.View
    {
        public Graphics.ColorFilter ColorFilter { get; private set; }

        /// <summary>
        /// Only stored here; Android also redraws the image with it.
        /// </summary>
        public void SetColorFilter(Graphics.ColorFilter cf) => ColorFilter = cf;
    }
}
