// Stand-in for Android.Content.Res.Resources.NotFoundException (Mono.Android).
namespace Android.Content.Res
{
    public partial class Resources
    {
        /// <summary>
        /// Derives from System.Exception here, unlike Mono.Android, where it is a Java runtime
        /// exception.
        /// </summary>
        public class NotFoundException : System.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
