// Stand-in for Android.Views.ViewGroup (Mono.Android).
namespace Android.Views
{
    public class ViewGroup : View
    {
    }
}
