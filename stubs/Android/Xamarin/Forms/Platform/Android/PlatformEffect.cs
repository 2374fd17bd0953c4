// Stand-in for Xamarin.Forms.Platform.Android.PlatformEffect: an effect over the element's native views.
namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }
}
