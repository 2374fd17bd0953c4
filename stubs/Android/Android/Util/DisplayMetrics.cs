// Stand-in for Android.Util.DisplayMetrics (Mono.Android): the screen of the phone stand-in, 1080x2280 at density 3.
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; } = 1080;

        public int HeightPixels { get; } = 2280;

        public float Density { get; } = 3f;
    }
}
