// Stand-in for Android.Content.PM.PackageManager (Mono.Android): the launch intent of the app's package and the
// phone's features.
namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureTelephony = "android.hardware.telephony";

        /// <summary>El teléfono tiene telefonía (llamadas y SMS).</summary>
        public bool HasSystemFeature(string name) => name == FeatureTelephony;

        /// <summary>El intent MAIN/LAUNCHER de la actividad principal del manifiesto.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            packageName == Dispositivo.Proceso.Paquete ? new Intent(Intent.ActionMain) { Package = packageName } : null;
    }

    public enum Permission
    {
        Granted = 0,
        Denied = -1
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1
    }
}
