// Stand-in for Java.Lang.Exception (Mono.Android).
namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }
}
