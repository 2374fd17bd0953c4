/*
 * A page for editing an appointment that binds its XAML to one view model created with the page
 * and asks that view model to initialize each time the page appears.
 */
using AppPacientes.Locale;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EdicionCitaPage : CustomRenderers.ExtendedContentPage
    {
        EdicionCitaViewModel _viewModel = new EdicionCitaViewModel();
        public EdicionCitaPage()
        {
            InitializeComponent();

            this.BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, not only the first.
            _viewModel.Inicializa();
        }
    }
}
