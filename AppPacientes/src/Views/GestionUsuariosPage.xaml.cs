/*
 * Builds its own view model as the binding context, initializes it each time the page appears, and
 * clears the shared login message and redirect settings in Extras when it disappears.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Helpers;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionUsuariosPage : ExtendedContentPage
    {
        private GestionUsuariosViewModel _viewModel;

        public GestionUsuariosPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new GestionUsuariosViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Called on every appearance, not just once in the constructor.
            _viewModel.Initialize();
        }

        protected override void OnDisappearing()
        {
            // Reset on leaving so these flags don't carry over to later pages.
            Extras.Login_MostrarMensajeLogin = false;
            Extras.Login_PaginaRedireccion = AppPacientes.Models.Enums.Pagina.None;
            base.OnDisappearing();
        }
    }
}
