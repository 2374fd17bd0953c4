using AppPacientes.Locale;
using AppPacientes.Models.Enums;

namespace AppPacientes.Views
{
    /// <summary>
    /// Mis documentos: the clinical history page and view model, on the MisDocumentos section.
    /// </summary>
    public class MisDocumentosPage : MiHistorialPage
    {
        public MisDocumentosPage()
        {
            Title = AppResources.MisDocumentos_Title;
            var viewModel = new MiHistorialViewModel(SeccionDocumentos.MisDocumentos);
            viewModel.Initialize();
            BindingContext = viewModel;
        }
    }
}
