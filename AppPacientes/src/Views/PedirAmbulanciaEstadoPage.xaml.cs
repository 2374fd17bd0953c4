/*
 * Shows a page whose view model is created once, then flagged visible, re-initialized and bound
 * each time the page appears, and flagged not visible when it leaves.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PedirAmbulanciaEstadoPage : CustomRenderers.ExtendedContentPage
    {
        private PedirAmbulanciaEstadoViewModel _viewModel;

        public PedirAmbulanciaEstadoPage()
        {
            InitializeComponent();           
            _viewModel = new PedirAmbulanciaEstadoViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.IsPageVisible = true;
            // Initialize runs before BindingContext is assigned, so bindings read
            // already-initialized values.
            _viewModel.Initialize();
            BindingContext = _viewModel;
        }
        protected override void OnDisappearing()
        {
            // The flag is cleared before the base call.
            _viewModel.IsPageVisible = false;
            base.OnDisappearing();
        }
    }
}
