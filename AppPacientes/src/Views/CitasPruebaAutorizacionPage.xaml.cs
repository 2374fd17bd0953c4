/*
 * Page built on ExtendedContentPage that loads its compiled XAML and binds it to a new
 * CitasPruebaAutorizacionViewModel.
 */
using AppPacientes.CustomRenderers;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasPruebaAutorizacionPage
        : ExtendedContentPage
    {
        public CitasPruebaAutorizacionPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model.
            BindingContext = new CitasPruebaAutorizacionViewModel();
        }
    }
}
