/*
 * Shows license text as HTML in a web view, loaded each time the page appears. The page is its own
 * binding context, so the XAML reads TextoLicencia and OnVolverCommand. Loading happens only when
 * the shared Extras.PaginaInformacion flag is InformacionLicencia, and the flag is reset to None
 * both on load and on going back. The text comes from a web service, with an embedded text
 * resource as the fallback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppPacientes.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InformacionPage
    {
        public ICommand OnVolverCommand { get; private set; }

        private HtmlWebViewSource _textoLicencia;

        public HtmlWebViewSource TextoLicencia
        {
            get { return _textoLicencia; }
            // Raises change notification so the bound web view picks up the new source.
            set { _textoLicencia = value; OnPropertyChanged(nameof(TextoLicencia)); }
        }

        public InformacionPage()
        {
            InitializeComponent();

            TipoPagina = Pagina.InformacionLicencia;

            OnVolverCommand = new Command(Volver);
            this.BindingContext = this;
            // Stays on until the finally block in CargaContenido clears it.
            IsBusy = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Not awaited; the method is async void and logs its own errors.
            CargaContenido();

            ShowLogoBridania = true;
        }

        private async void CargaContenido()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                if (Extras.PaginaInformacion is Pagina.InformacionLicencia)
                {
                    // Cleared first, so a later appearance without the flag set again navigates
                    // back instead of reloading.
                    Extras.PaginaInformacion = Pagina.None;
                    string cargaLicencia = string.Empty;

                    var licencia = await WSConfiguracion.ObtenerLicenciaApp();

                    // The bundled file is used when the response is null, not Ok, or blank.
                    if (licencia != null && licencia.Ok && !string.IsNullOrWhiteSpace(licencia.DatosRespuesta))
                    {
                        cargaLicencia = licencia.DatosRespuesta;
                    }
                    else
                    {
                        // ConfigureAwait(false) may resume off the UI thread, hence the
                        // main-thread dispatch below.
                        cargaLicencia = await ResourceHelper.CargaTextoDesdeFicheroAsync("AppPacientes.Locale.Licencia.txt").ConfigureAwait(false);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        TextoLicencia = new HtmlWebViewSource() { Html = cargaLicencia };
                    });

                    return;
                }

                Navigator.GoBack();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(CargaContenido));
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        }

        private void Volver()
        {
            // Reset so a later visit is not treated as a license request.
            Extras.PaginaInformacion = Pagina.None;
            Navigator.GoBack();
        }
    }
}
