/*
 * Builds a popup that closes on a tap outside it, has a white background and opens at the small
 * preset size. Each preset turns the main display's pixel size into device-independent units and
 * takes 90% of the width and part of the height. The size-changed handler acts only when its
 * sender is a StackLayout: it keeps the width and sets the height to that layout's height plus 5.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppPacientes.CustomRenderers
{
    internal static class PopupSize
    {
        /// <summary>
        /// For example, a 1080×2400 display at density 3 gives 360×800 units, so Small is 324×400,
        /// Medium 324×480 and Large 324×640.
        /// </summary>
        public static Size Small => new Size(0.90 * (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density), 0.50 * (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density));
        public static Size Medium => new Size(0.90 * (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density), 0.60 * (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density));
        public static Size Large => new Size(0.90 * (DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density), 0.80 * (DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density));
    }

    public class ModalPage : Popup
    {
        public ModalPage()
        {
            IsLightDismissEnabled = true;
            BackgroundColor = new Color(255, 255, 255);
            Size = PopupSize.Small;
        }

        protected virtual void ModalPage_SizeChanged(object sender, System.EventArgs e)
        {
            var content = sender as StackLayout;
            if (content != null)
                Size = new Size(Size.Width, content.Height + 5);
        }
    }
}
