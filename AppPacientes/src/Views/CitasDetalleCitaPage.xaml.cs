using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    /// <summary>
    /// Revisión y confirmación de la cita elegida.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitasDetalleCitaPage : CustomRenderers.ExtendedContentPage
    {
        public CitasDetalleCitaPage()
        {
            InitializeComponent();
            BindingContext = new CitasDetalleCitaViewModel();
        }
    }
}
