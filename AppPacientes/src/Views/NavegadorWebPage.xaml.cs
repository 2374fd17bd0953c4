/*
 * Shows a web page whose address and title are handed over through Extras. The page stays busy
 * until a navigation completes. Leaving the page drops the handler and clears both Extras values,
 * so a later visit does not reuse a stale address.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    using AppPacientes.CustomRenderers;
    using AppPacientes.Helpers;
    using AppPacientes.Locale;
    using AppPacientes.Models;
    using AppPacientes.Models.Enums;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NavegadorWebPage : ExtendedContentPage
    {
        public NavegadorWebPage()
        {
            InitializeComponent();
            TipoPagina = Pagina.NavegadorWeb;
            ContentPadding = new Thickness(0);
            BindingContext = this;
            Title = Extras.WebBrowser_TituloPagina;
            IsBusy = true;
        }

        private void Navegador_Navigated(object sender, WebNavigatedEventArgs e)
        {
            IsBusy = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached before Source is set so that this load's Navigated event is
            // not missed. OnDisappearing detaches it, so repeated appearances do not stack
            // handlers.
            Navegador.Navigated += Navegador_Navigated;
            Navegador.Source = Extras.WebBrowser_Url;
        }

        protected override void OnDisappearing()
        {
            Navegador.Navigated -= Navegador_Navigated;
            Extras.WebBrowser_TituloPagina = null;
            Extras.WebBrowser_Url = null;
            base.OnDisappearing();
        }
    }
}
