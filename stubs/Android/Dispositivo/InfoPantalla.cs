// Stand-in for Xamarin.Forms' Android device info: the screen of the phone stand-in (1080x2280 at density 3).
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public class InfoPantalla : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2280);

        public override Size ScaledScreenSize => new Size(360, 760);

        public override double ScalingFactor => 3;
    }
}
