// Stand-in for Android.App.Service (Mono.Android): a component that runs in the app's process without a screen.
namespace Android.App
{
    public class Service : Content.Context
    {
    }
}
