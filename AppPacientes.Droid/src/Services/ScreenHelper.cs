/*
 * Draws the current activity's root view onto a bitmap the size of the display and returns it as
 * PNG bytes, or null after logging any failure, such as having no current activity.
 */
using System;
using AppPacientes.Services;
using Android.Graphics;
using System.IO;
using Xamarin.Essentials;
using AppPacientes.Droid.Helpers;

namespace AppPacientes.Droid.Services
{
    public class ScreenHelper : IScreenHelper
    {
        public byte[] TakeScreenshot()
        {
            try
            {
                var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
                using (var bitmap = Bitmap.CreateBitmap(metrics.WidthPixels, metrics.HeightPixels, Bitmap.Config.Argb8888))
                {
                    using (var canvas = new Canvas(bitmap))
                    {
                        var currentActivity = Platform.CurrentActivity;
                        currentActivity.Window.DecorView.RootView.Draw(canvas);
                        using (var stream = new MemoryStream())
                        {
                            // PNG is lossless, so the quality value 85 is ignored.
                            bitmap.Compress(Bitmap.CompressFormat.Png, 85, stream);
                            // ToArray copies the bytes, so they outlive the disposed stream,
                            // canvas and bitmap.
                            return stream.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtils.LogInfo("Excepción al realizar la captura de pantalla:\n" + ex);
                return null;
            }
        }
    }
}
