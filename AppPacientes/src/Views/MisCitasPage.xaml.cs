/*
 * Binds the page to one view model created along with it, and calls CargaCitas on it each time the
 * page appears.
 */
using AppPacientes.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisCitasPage : ExtendedContentPage
    {
        MisCitasViewModel _viewModel = new MisCitasViewModel();

        public MisCitasPage()
        {
            InitializeComponent();

            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, not only the first.
            _viewModel.CargaCitas();
        }
    }
}
