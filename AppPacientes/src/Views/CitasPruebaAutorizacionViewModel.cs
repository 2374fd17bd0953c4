/*
 * Reads the link payload from Extras.AppLink and deserializes its appointment parameters from
 * JSON. It attaches the logged-in user and stores the result in PreferencesManager.CitaDatos for
 * the calendar page. If the link or the parameters are missing, or loading throws, it shows an
 * alert and returns to the main menu. When the link asks for the claustrophobia notice, acceptance
 * waits for the checkbox and the accept button; otherwise it is granted at once. Both continuing
 * and leaving clear Extras.AppLink before navigating.
 */
using System;
using System.Windows.Input;
using DataContracts;
using Xamarin.Forms;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;

namespace AppPacientes.Views
{
    /// <summary>
    /// Esta clase contiene la logica de los elementos de la vista de aceptar clausula claustrofobia de citas prueba (interfaz gráfica)
    /// </summary>
    public class CitasPruebaAutorizacionViewModel : BaseViewModel
    {
        public ICommand OnContinuar { get; private set; }
        public ICommand OnAceptarClaustrofobia { get; set; }
        public ICommand OnCheckClaustrofobiaTapped { get; set; }

        private AppLinkDataDto _appLink;
        private HtmlWebViewSource _preparacionHtmlSource;

        private bool _aceptaClausulaClaustrofobia;
        private bool _aceptaClausulaClaustrofobiaCheckbox;


        public CitasPruebaAutorizacionViewModel()
        {
            // The commands are created before any loading, so the bindings have them even when the
            // constructor exits early through Salir.
            OnContinuar = new Command(ContinuarBuscarHuecos);
            OnAceptarClaustrofobia = new Command(AceptarClaustrofobia);
            OnCheckClaustrofobiaTapped = new Command(ToggleCheckClaustrofobia);

            try
            {
                AppLink = Extras.AppLink;

                // With no link there is nothing to book, so the view alerts and leaves; the return
                // skips the rest of the setup.
                if (AppLink == null)
                {
                    UIManager.DisplayAlert(AppResources.CitasPrueba_NoPosibleDarCita, "", "Ok", "");
                    Salir();
                    return;
                }

                // ParametrosCita carries the appointment parameters as a JSON string.
                CitaParametrosDto citaParametros = JsonParser.Deserialize<CitaParametrosDto>(AppLink.ParametrosCita);

                // A null deserialization result is handled the same way as a missing link.
                if(citaParametros != null)
                {
                    // The patient is always replaced by the logged-in user, whatever the link
                    // contained.
                    citaParametros.Paciente = GestorUsuarios.UsuarioLogado;

                    PreferencesManager.CitaDatos = new CitaParametrosExtra()
                    {
                        CitaParametros = citaParametros,
                    };
                }
                else
                {
                    UIManager.DisplayAlert(AppResources.CitasPrueba_NoPosibleDarCita, "", "Ok", "");
                    Salir();
                    return;
                }

                // For example, if MostrarAvisoClaustrofobia is false, acceptance becomes true
                // immediately and the notice step is skipped. If it is true, the checkbox starts
                // at the link's SeleccionCheckbox value and acceptance stays false.
                if(_appLink.MostrarAvisoClaustrofobia)
                {
                    ClaustrofobiaCheckbox = AppLink.MensajeClaustrofobia.SeleccionCheckbox;
                }
                else
                {
                    AceptaClausulaClaustrofobia = true;
                }

                // InfoPreparacion is passed to the web view as raw HTML.
                PreparacionHtmlSource = new HtmlWebViewSource
                {
                    Html = _appLink.InfoPreparacion,
                };
            }
            catch(Exception ex)
            {
                // Any failure during loading, including a JSON parse error, is logged and ends in
                // the same alert and exit as missing data.
                Logger.LogDebug("Excepción al cargar los datos de cita desde el AppLink", ex);
                UIManager.DisplayAlert(AppResources.CitasPrueba_NoPosibleDarCita, "", "Ok", "");
                Salir();
            }
        }

        private async void AceptarClaustrofobia()
        {
            // Pressing accept without the box ticked leaves the flow instead of waiting for the
            // tick.
            if (ClaustrofobiaCheckbox)
            {
                AceptaClausulaClaustrofobia = true;
            }
            else
            {
                Salir();
            }
        }

        private void ToggleCheckClaustrofobia()
        {
            ClaustrofobiaCheckbox = !ClaustrofobiaCheckbox;
        }

        private async void ContinuarBuscarHuecos()
        {
            // Clearing the link keeps it from being used again, while the stored CitaDatos stays
            // available for the calendar page.
            Extras.AppLink = null;
            await _appManager.Navigator.GoToPage(Pagina.CitasPedirCitaCalendario, false, false);
        }

        private async void Salir()
        {
            Extras.AppLink = null;

            // The navigation is queued on the UI thread rather than awaited, so Salir returns to
            // its caller, including the constructor, straight away.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _appManager.Navigator.GoToPage(Pagina.MenuPrincipal, false, false);
            });
        }

        /// <summary>
        /// DTO con la información del AppLink de Citas Prueba
        /// </summary>
        public AppLinkDataDto AppLink
        {
            get
            {
                return _appLink;
            }
            set
            {
                _appLink = value;
                OnPropertyChanged("AppLink");
            }
        }

        /// <summary>
        /// Datos en html que se muestran en el webview con el aviso de preparación.
        /// </summary>
        public HtmlWebViewSource PreparacionHtmlSource
        {
            get
            {
                return _preparacionHtmlSource;
            }
            set
            {
                _preparacionHtmlSource = value;
                OnPropertyChanged(nameof(PreparacionHtmlSource));
            }
        }

        /// <summary>
        /// Cuando se ha pulsado en el botón de aceptar la clausula. Si tiene activado
        /// mostrar checkbox, solo se activa cuando se ha seleccionado el checkbox
        /// </summary>
        public bool AceptaClausulaClaustrofobia
        {
            get
            {
                return _aceptaClausulaClaustrofobia;
            }
            set
            {
                _aceptaClausulaClaustrofobia = value;
                OnPropertyChanged(nameof(AceptaClausulaClaustrofobia));
            }
        }

        /// <summary>
        /// Indica si se ha marcado el checkbox
        /// </summary>
        public bool ClaustrofobiaCheckbox
        {
            get
            {
                return _aceptaClausulaClaustrofobiaCheckbox;
            }
            set
            {
                _aceptaClausulaClaustrofobiaCheckbox = value;
                OnPropertyChanged(nameof(ClaustrofobiaCheckbox));
            }
        }

        /// <summary>
        /// Exposes the application's debug flag so the view can bind to it.
        /// </summary>
        public bool ModoDebug => AppManager.ModoDebug;
    }
}
