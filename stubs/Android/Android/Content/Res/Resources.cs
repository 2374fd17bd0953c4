// Stand-in for Android.Content.Res.Resources (Mono.Android): the app's strings (Resource.String ids looked up
// by name in Resources/values/strings.xml) and the screen metrics.
namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        internal static Resources Sistema { get; } = new Resources();

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public string GetString(int id) => Dispositivo.Recursos.Texto(id);
    }
}
