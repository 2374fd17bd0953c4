// Stand-in for Android.Graphics.Canvas (Mono.Android): what a view draws on a bitmap; here the screen's text.
namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        internal string Texto
        {
            set => _bitmap.Texto = value;
        }
    }
}
