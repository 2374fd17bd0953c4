/*
 * Code-behind for a page that creates its view model, initializes it and sets it as the binding
 * context before loading the XAML layout.
 */
using AppPacientes.Locale;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiHistorialPage : CustomRenderers.ExtendedContentPage
    {
        private MiHistorialViewModel _viewModel = new MiHistorialViewModel();
        public MiHistorialPage()
        {
            // Initialize runs before binding and before InitializeComponent, so the XAML bindings
            // attach to an already prepared view model.
            _viewModel.Initialize();
            this.BindingContext = _viewModel;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
