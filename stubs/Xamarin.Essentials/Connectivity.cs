// Stand-in for Xamarin.Essentials.Connectivity (Android): whether the phone stand-in has a network.
namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Dispositivo.Proceso.HayRed ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
