/*
 * Binds a new view model before InitializeComponent, so bindings resolve while the page is built,
 * then starts its centre load, which runs on without being awaited.
 */
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    /// <summary>
    /// Centres to call by phone (Pagina.ListaCentrosTelefonos).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaCentrosUrgenciasPage : CustomRenderers.ExtendedContentPage
    {
        public ListaCentrosUrgenciasPage()
        {
            var viewModel = new ListaCentrosUrgenciasViewModel();
            BindingContext = viewModel;
            InitializeComponent();
            viewModel.Initialize();
        }
    }
}
