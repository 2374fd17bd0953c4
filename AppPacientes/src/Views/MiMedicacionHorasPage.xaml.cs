/*
 * Shows a XAML page bound to one view model, created in the constructor and reinitialized every
 * time the page appears.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiMedicacionHorasPage : CustomRenderers.ExtendedContentPage
    {
        MiMedicacionHorasViewModel _viewModel;

        public MiMedicacionHorasPage()
        {
            InitializeComponent();

            _viewModel = new MiMedicacionHorasViewModel();

            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Runs before base.OnAppearing, so the view model is refreshed before the base page's
            // appearing handling.
            _viewModel.Initialize();

            base.OnAppearing();
        }
    }
}
