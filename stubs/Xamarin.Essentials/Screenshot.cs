// Stand-in for Xamarin.Essentials.Screenshot (Android): draws the current activity's window on a bitmap.
using System.Threading.Tasks;
using Android.Graphics;

namespace Xamarin.Essentials
{
    public static class Screenshot
    {
        /// <summary>
        /// Xamarin.Essentials reports true on Android; this stub gives false without a current
        /// activity.
        /// </summary>
        public static bool IsCaptureSupported => Platform.CurrentActivity != null;

        public static Task<ScreenshotResult> CaptureAsync()
        {
            var metricas = Platform.AppContext.Resources.DisplayMetrics;
            var bitmap = Bitmap.CreateBitmap(metricas.WidthPixels, metricas.HeightPixels, Bitmap.Config.Argb8888);
            Platform.CurrentActivity.Window.DecorView.RootView.Draw(new Canvas(bitmap));
            return Task.FromResult(new ScreenshotResult(bitmap));
        }
    }
}
