// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB color.
namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }
    }
}
