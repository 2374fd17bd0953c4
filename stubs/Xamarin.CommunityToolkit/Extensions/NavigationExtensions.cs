// Stand-in for Xamarin.CommunityToolkit.Extensions.NavigationExtensions.ShowPopup: shows the popup's content as
// a modal page, bound to the popup's binding context; the back button closes it when light dismiss is on.
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static void ShowPopup(this INavigation navigation, Popup popup)
        {
            popup.Pagina = new PaginaPopup(popup);
            navigation.PushModalAsync(popup.Pagina, false);
        }

        class PaginaPopup : ContentPage
        {
            readonly Popup _popup;

            public PaginaPopup(Popup popup)
            {
                _popup = popup;
                BindingContext = popup.BindingContext;
                BackgroundColor = popup.BackgroundColor;
                Content = popup.Content;
            }

            protected override bool OnBackButtonPressed()
            {
                if (_popup.IsLightDismissEnabled)
                    _popup.Dismiss(null);
                return true;
            }
        }
    }
}
