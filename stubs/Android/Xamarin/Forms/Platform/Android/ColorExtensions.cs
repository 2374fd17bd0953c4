// Stand-in for Xamarin.Forms.Platform.Android.ColorExtensions: a Xamarin.Forms color as an Android color.
namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color(((int)(self.A * 255) << 24) | ((int)(self.R * 255) << 16) | ((int)(self.G * 255) << 8) | (int)(self.B * 255));
    }
}
