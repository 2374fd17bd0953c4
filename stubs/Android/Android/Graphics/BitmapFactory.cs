// Stand-in for Android.Graphics.BitmapFactory (Mono.Android): a drawable of the app as a bitmap.
namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
    }
}
