/*
 * Binds a new CitasParametrosViewModel to this page and drives it from page lifecycle events. On
 * each appearance the page resets the view model and loads data once. While visible, it re-runs
 * InitializeParametros on each Refresh message. On disappearing it drops that subscription and
 * clears Extras.Login_PaginaRedireccion.
 */
using AppPacientes.CustomRenderers;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasParametrosPage : ExtendedContentPage
    {
        /// <summary>
        /// Set before the first LoadData await, so a reappearance while that load is still running
        /// does not start a second load.
        /// </summary>
        private bool _initialized;
        private CitasParametrosViewModel _viewModel;

        public CitasParametrosPage()
        {
            InitializeComponent();
            _viewModel = new CitasParametrosViewModel();
            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Cleared on every appearance so a busy state left from an earlier visit does not
            // carry over.
            _viewModel.IsPedirCitaBusy = false;
            _viewModel.Initialize();

            if (!_initialized)
            {
                _initialized = true;
                await _viewModel.LoadData().ConfigureAwait(false);
            }
           
            // Subscribed on every appearance and removed in OnDisappearing, so only one Refresh
            // handler exists while visible; on first appearance, Refresh messages sent during the
            // load go unhandled.
            _appManager.MessagingService.Subscribe(Mensaje.Refresh, async (sender) =>
            {
                await _viewModel.InitializeParametros().ConfigureAwait(false);
            });
        }

        protected override void OnDisappearing()
        {
            _appManager.MessagingService.Unsubscribe(Mensaje.Refresh);
            // Reset on every exit from the page.
            Extras.Login_PaginaRedireccion = Pagina.None;
            
            base.OnDisappearing();
        }
    }
}
