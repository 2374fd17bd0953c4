/*
 * Main menu page that, each time it appears, marks itself as the main menu, turns on the menu and
 * logo flags of its base page, and binds a new view model.
 */
using AppPacientes.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPrincipalPage : CustomRenderers.ExtendedContentPage
    {
        #region Constructor

        public MenuPrincipalPage()
        {
            InitializeComponent();
            TipoPagina = Models.Enums.Pagina.MenuPrincipal;
        }

        #endregion

        #region Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TipoPagina = Models.Enums.Pagina.MenuPrincipal;
            IsMenuPrincipal = true;
            ShowLogoBridania = true;

            // A new view model replaces the binding on every appearance and is initialized only
            // after it becomes the BindingContext.
            var viewModel = new MenuPrincipalViewModel();
            BindingContext = viewModel;
            viewModel.Initialize();
        }
        #endregion
    }
}
