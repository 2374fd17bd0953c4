using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    /// <summary>
    /// Dose schedule of the medicine in PreferencesManager.MedicacionParametros; the view model
    /// computes the doses and sends the date range when it is built.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiMedicacionTomasPage : CustomRenderers.ExtendedContentPage
    {
        public MiMedicacionTomasPage()
        {
            InitializeComponent();
            BindingContext = new MiMedicacionTomasViewModel();
        }
    }
}
