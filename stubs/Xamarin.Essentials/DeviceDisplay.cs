// Stand-in for Xamarin.Essentials.DeviceDisplay (Android): the display metrics of the phone stand-in.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metricas = Platform.AppContext.Resources.DisplayMetrics;
                return new DisplayInfo(metricas.WidthPixels, metricas.HeightPixels, metricas.Density);
            }
        }
    }
}
