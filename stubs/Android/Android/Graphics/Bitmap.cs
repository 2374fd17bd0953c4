// Stand-in for Android.Graphics.Bitmap (Mono.Android): an image of the given size. The phone stand-in has a
// text screen, so a bitmap drawn from the screen holds its text, and Compress writes that text (UTF-8).
using System.IO;
using System.Text;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal string Texto { get; set; } = "";

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap();

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var bytes = Encoding.UTF8.GetBytes(Texto);
            stream.Write(bytes, 0, bytes.Length);
            return true;
        }

        public class Config
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public class CompressFormat
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }
}
