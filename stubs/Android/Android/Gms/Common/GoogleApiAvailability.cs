// Stand-in for Android.Gms.Common.GoogleApiAvailability (Google Play services): the phone has them.
namespace Android.Gms.Common
{
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Content.Context context) => ConnectionResult.Success;
    }

    public static class ConnectionResult
    {
        public const int Success = 0;
    }
}
