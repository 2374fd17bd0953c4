// Stand-in for Android.Net.Uri (Mono.Android).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _texto;

        Uri(string texto)
        {
            _texto = texto;
        }

        /// <summary>
        /// Null accepted here; Android's Parse throws.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _texto;
    }
}
