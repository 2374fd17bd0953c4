// Stand-in for Xamarin.Essentials.ScreenshotFormat.
namespace Xamarin.Essentials
{
    public enum ScreenshotFormat
    {
        Png = 0,
        Jpeg = 1
    }
}
