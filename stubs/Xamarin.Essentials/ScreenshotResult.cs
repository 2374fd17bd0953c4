// Stand-in for Xamarin.Essentials.ScreenshotResult (Android): the captured bitmap, compressed when read.
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;

namespace Xamarin.Essentials
{
    public class ScreenshotResult
    {
        readonly Bitmap _bitmap;

        internal ScreenshotResult(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        public Task<Stream> OpenReadAsync(ScreenshotFormat format = ScreenshotFormat.Png)
        {
            var stream = new MemoryStream();
            // The format argument is ignored and PNG is always written, whereas Xamarin.Essentials
            // also writes JPEG.
            _bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            stream.Position = 0;
            return Task.FromResult<Stream>(stream);
        }
    }
}
