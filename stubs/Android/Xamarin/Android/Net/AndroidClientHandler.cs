// Stand-in for Xamarin.Android.Net.AndroidClientHandler: the HTTP handler over the phone's network stack; here
// the platform's own HttpClientHandler.
namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}
