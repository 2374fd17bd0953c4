// Stand-in for Android.Views.Window (Mono.Android): the activity's window and its root view.
namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View();
    }
}
