/*
 * Code-behind that creates one view model per page, binds it as the page's data, reruns its
 * initialization on each appearance, and clears list selection after taps.
 */
using AppPacientes.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiMedicacionPage : CustomRenderers.ExtendedContentPage
    {
        private MiMedicacionViewModel _viewModel;

        public MiMedicacionPage()
        {
            InitializeComponent();
            _viewModel = new MiMedicacionViewModel();

            BindingContext = _viewModel;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var list = (ListView)sender;
            // Clearing the selection stops the tapped row from staying highlighted.
            list.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so coming back to the page reruns initialization.
            _viewModel.Initialize();

            base.OnAppearing();
        }
    }
}
