/*
 * Drives a patient or portal-user registration form: it loads centres, languages, countries, sex
 * options and identity document types from services when Initialize runs, and fills payers and
 * groups as the centre and payer change. Selection setters chain into each other, so choosing a
 * centre loads payers, the payer selection loads groups, and choosing a nationality sets the phone
 * prefix, which rebuilds the full phone number. Loaders run as fire-and-forget async methods and
 * apply their results on the main thread. EnviarFormulario validates the fields, first looks for
 * an earlier registration on the phone or on the server (and sends a password reminder if it finds
 * one), and otherwise registers the user. It then stores the registration in preferences and
 * navigates according to TipoAltaPacientes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DataContracts;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace AppPacientes.Views
{
    public class LoginAltaUsuarioViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bound properties; most setters below also raise PropertyChanged
        /// for other properties that derive from them.
        /// </summary>
        private string _tituloPagina;
        private Style _mensajeValidacionStyle;
        private string _mensajeValidacion;
        private Boolean _isFormularioValido;
        private TipoAltaPaciente _tipoAltaPaciente;
        private string _contactoInfoText;
        private List<TipoDocumentoIdentificacionDto> _listaDocumentosIdentificacion;
        private TipoDocumentoIdentificacionDto _selectedTipoIdentificacion;
        private string _documentoIdentificacion;
        private string _nombre;
        private string _apellido1;
        private string _apellido2;
        private string _email;
        private string _prefijoTelefono;
        /// <summary>
        /// Phone number as submitted, built by ActualizarTelefonoCompleto from _prefijoTelefono and
        /// _telefono; ValidarFormulario checks this value, not _telefono.
        /// </summary>
        private string _telefonoCompleto;
        private string _telefono;
        private string _fechaNacimientoDia;
        private string _fechaNacimientoMes;
        private string _fechaNacimientoAno;
        /// <summary>
        /// The centre, payer and group lists start empty instead of null, so Initialize can call
        /// ListaCentros.Any() on its first run.
        /// </summary>
        private List<CentroDto> _listaCentros = new List<CentroDto>();
        private CentroDto _selectedCentro;
        private List<PagadorDto> _listaPagadores = new List<PagadorDto>();
        private PagadorDto _selectedPagador;
        private List<ColectivoDto> _listaColectivos = new List<ColectivoDto>();
        private ColectivoDto _selectedColectivo;
        private ObservableCollection<IdiomaModel> _listaIdiomas = new ObservableCollection<IdiomaModel>();
        private IdiomaModel _selectedIdioma;
        private ObservableCollection<PaisModel> _listaPaises = new ObservableCollection<PaisModel>();
        private PaisModel _selectedPaisNacionalidad;
        private PaisModel _selectedPaisPrefijo;
        private List<SexoModel> _listaSexo;
        private SexoModel _selectedSexo;
        /// <summary>
        /// Set by the first Initialize call; it only suppresses later calls when centres have also
        /// loaded.
        /// </summary>
        private bool _isInitialized;


        /// <summary>
        /// The flow type is read from Helpers.Extras.Login_TipoAlta once, here, and the dependent
        /// flags are raised through the TipoAltaPacientes setter.
        /// </summary>
        public LoginAltaUsuarioViewModel()
        {
            // Sets the info bubble style before any validation error can switch it to the alert
            // style.
            ResetMensajeValidacion();
            TipoAltaPacientes = Helpers.Extras.Login_TipoAlta;
            // Without CanExecute on purpose: the button stays enabled so EnviarFormulario can show the validation message.
            OnEnviarCommand = new Command(EnviarFormulario);
            OnVerPoliticaPrivacidad = new Command(VerPoliticaPrivacidad);

            // Fill-in shortcut that only does anything when AppManager.IsDesarrollo is true; it
            // indexes element 0 of ListaDocumentosIdentificacion and ListaSexo, so it needs
            // Initialize to have loaded both lists.
            OnAutorellenarCommand = new Command(() =>
            {
                if (AppManager.IsDesarrollo)
                {
                    // Keeps a centre the user already chose; otherwise it picks the centre whose
                    // Helper.GetCentroBdFromCentro value is 4, or null when none matches. Setting
                    // it also starts the payer load.
                    SelectedCentro = SelectedCentro ?? ListaCentros.FirstOrDefault(c => Helper.GetCentroBdFromCentro(c) == 4);
                    // Picking a document type clears DocumentoIdentificacion in its setter, so the
                    // document number must be assigned after this line.
                    SelectedTipoIdentificacion = ListaDocumentosIdentificacion[0];
                    DocumentoIdentificacion = "00000000T";

                    Nombre = "PPRREE";
                    Apellido1 = "PRUEB";
                    Apellido2 = "AAAA";
                    // Sexo:
                    SelectedSexo = ListaSexo[0];
                    // Fecha nacimiento
                    FechaNacimientoDia = "02";
                    FechaNacimientoMes = "05";
                    FechaNacimientoAno = "1986";
                    // Setting the three date parts does not build FechaNacimientoCompleta, so this
                    // call is needed for validation to see a date.
                    SetFechaNacimientoCompleta();

                    Email = "usuario.prueba@hospital.example";
                    PrefijoTelefono = "34";
                    Telefono = "600000000";
                }
            });
        }

        #region Propiedades del modelo de datos o de acceso rápido

        public ICommand OnEnviarCommand { get; private set; }
        public ICommand OnAutorellenarCommand { get; private set; }
        public ICommand OnVerPoliticaPrivacidad { get; private set; }

        /// <summary>
        /// Inserts the label of the send button into the privacy-policy acceptance text.
        /// </summary>
        public string AceptarPoliticaPrivacidad => string.Format(AppResources.AceptarPoliticaPrivacidad, AppResources.Enviar);

        public string TituloPagina
        {
            get => _tituloPagina;
            set
            {
                _tituloPagina = value;
                OnPropertyChanged(nameof(TituloPagina));
            }
        }

        public Style MensajeValidacionStyle
        {
            get => _mensajeValidacionStyle;
            set
            {
                _mensajeValidacionStyle = value;
                OnPropertyChanged(nameof(MensajeValidacionStyle));
            }
        }

        public string MensajeValidacion
        {
            get => _mensajeValidacion;
            set
            {
                _mensajeValidacion = value;
                OnPropertyChanged(nameof(MensajeValidacion));
            }
        }

        public Boolean IsFormularioValido
        {
            get => _isFormularioValido;
            set
            {
                _isFormularioValido = value;
                OnPropertyChanged(nameof(IsFormularioValido));
            }
        }

        #endregion

        #region Propiedades extra de los campos del formulario

        /// <summary>
        /// Empty until a document type is chosen; the setter of SelectedTipoIdentificacion raises
        /// this property again.
        /// </summary>
        public string DocumentoPlaceholder => _selectedTipoIdentificacion == null ? String.Empty : string.Format(AppResources.IntroduzcaAqui, _selectedTipoIdentificacion.NomTipoDocumento);

        public string Apellido2Placeholder => AppResources.Apellido2 + " (" + AppResources.Opcional + ")";

        /// <summary>
        /// Document type id 0 is the entry GetIdentificacion adds for portal registration, and it
        /// gets a numeric keyboard.
        /// </summary>
        public Keyboard KeyboardType => _selectedTipoIdentificacion?.TipoDocumentoId == 0 ? Keyboard.Numeric : Keyboard.Default;

        /// <summary>
        /// True only when all three date parts are filled and Helper.StringToDateTime returns null
        /// for them. A missing part does not count as an error here. It is raised only from
        /// SetFechaNacimientoCompleta, not from the part setters.
        /// </summary>
        public bool FechaNacimientoError =>
            !string.IsNullOrWhiteSpace(_fechaNacimientoDia)
            && !string.IsNullOrWhiteSpace(_fechaNacimientoMes)
            && !string.IsNullOrWhiteSpace(_fechaNacimientoAno)
            && Helper.StringToDateTime($"{_fechaNacimientoDia}/{_fechaNacimientoMes}/{_fechaNacimientoAno}", "dd/MM/yyyy") == null;

        /// <summary>
        /// Raises each flag that depends on the flow type except EsAltaOnline, so bindings to those
        /// flags follow a change.
        /// </summary>
        public TipoAltaPaciente TipoAltaPacientes
        {
            get => _tipoAltaPaciente;
            set
            {
                _tipoAltaPaciente = value;
                OnPropertyChanged(nameof(TipoAltaPacientes));
                OnPropertyChanged(nameof(EsAltaPaciente));
                OnPropertyChanged(nameof(EsAltaDesdeCita));
                OnPropertyChanged(nameof(EsEmailOpcional));
                OnPropertyChanged(nameof(HabilitarAseguradora));
            }
        }

        public bool EsAltaDesdeCita => TipoAltaPacientes == TipoAltaPaciente.AltaPacienteCita;

        /// <summary>
        /// True for both patient flows (AltaPaciente and AltaPacienteCita); ValidarFormulario uses
        /// it to choose which fields are required.
        /// </summary>
        public bool EsAltaPaciente => TipoAltaPacientes != TipoAltaPaciente.AltaUsuarioPortal;

        public bool EsAltaOnline => TipoAltaPacientes == TipoAltaPaciente.AltaUsuarioPortal;
        public bool EsEmailOpcional => TipoAltaPacientes == TipoAltaPaciente.AltaPacienteCita;
        /// <summary>
        /// Requires a centre as well, which is why the SelectedCentro setter raises this property
        /// too.
        /// </summary>
        public bool HabilitarAseguradora => SelectedCentro != null && TipoAltaPacientes == TipoAltaPaciente.AltaPaciente;
        public bool MostrarNumeroTarjeta => SelectedPagador != null;

        public string ContactoInfoText
        {
            get => _contactoInfoText;
            set
            {
                _contactoInfoText = value;
                OnPropertyChanged(nameof(ContactoInfoText));
            }
        }

        public string MensajeReserva { get; private set; }

        #endregion

        #region Campos del formulario

        public List<TipoDocumentoIdentificacionDto> ListaDocumentosIdentificacion
        {
            get => _listaDocumentosIdentificacion;
            set
            {
                _listaDocumentosIdentificacion = value;
                OnPropertyChanged(nameof(ListaDocumentosIdentificacion));
            }
        }

        public TipoDocumentoIdentificacionDto SelectedTipoIdentificacion
        {
            get => _selectedTipoIdentificacion;
            set
            {
                _selectedTipoIdentificacion = value;
                // A new document type discards the number typed for the previous one.
                DocumentoIdentificacion = null;
                OnPropertyChanged(nameof(SelectedTipoIdentificacion));
                OnPropertyChanged(nameof(KeyboardType));
                OnPropertyChanged(nameof(DocumentoPlaceholder));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string DocumentoIdentificacion
        {
            get => _documentoIdentificacion;
            set
            {
                // Stored upper-case, so the comparisons in ExisteAltaPrevia see the same casing as
                // stored registrations.
                _documentoIdentificacion = value?.ToUpper();
                OnPropertyChanged(nameof(DocumentoIdentificacion));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string Nombre
        {
            get => _nombre;
            set
            {
                // Replace makes a single left-to-right pass: two spaces become one, but three
                // spaces become two, because the third space pairs with the inserted one only in a
                // later pass. Upper-casing uses the current culture.
                _nombre = value?.Replace("  ", " ")?.ToUpper();
                OnPropertyChanged(nameof(Nombre));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string Apellido1
        {
            get => _apellido1;
            set
            {
                _apellido1 = value?.Replace("  ", " ")?.ToUpper();
                OnPropertyChanged(nameof(Apellido1));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string Apellido2
        {
            get => _apellido2;
            set
            {
                _apellido2 = value?.Replace("  ", " ")?.ToUpper();
                OnPropertyChanged(nameof(Apellido2));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                // Email collapses double spaces like the name fields but keeps its casing.
                _email = value?.Replace("  ", " ");
                OnPropertyChanged(nameof(Email));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string PrefijoTelefono
        {
            get => _prefijoTelefono;
            set
            {
                _prefijoTelefono = value?.Replace("  ", " ")?.ToUpper();
                // Rebuilt before the notification so that validation triggered by the change sees
                // the new full number.
                ActualizarTelefonoCompleto();
                OnPropertyChanged(nameof(PrefijoTelefono));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public string Telefono
        {
            get => _telefono;
            set
            {
                _telefono = value?.Replace("  ", " ")?.ToUpper();
                ActualizarTelefonoCompleto();
                OnPropertyChanged(nameof(Telefono));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Set only by SetFechaNacimientoCompleta; null means the date is incomplete or could not
        /// be parsed.
        /// </summary>
        public DateTime? FechaNacimientoCompleta { get; set; }

        public string FechaNacimientoDia
        {
            get => _fechaNacimientoDia;
            set
            {
                // The date-part setters do not rebuild FechaNacimientoCompleta or raise
                // FechaNacimientoError; that waits for SetFechaNacimientoCompleta.
                _fechaNacimientoDia = value;
                OnPropertyChanged(nameof(FechaNacimientoDia));
            }
        }

        public string FechaNacimientoMes
        {
            get => _fechaNacimientoMes;
            set
            {
                _fechaNacimientoMes = value;
                OnPropertyChanged(nameof(FechaNacimientoMes));
            }
        }

        public string FechaNacimientoAno
        {
            get => _fechaNacimientoAno;
            set
            {
                _fechaNacimientoAno = value;
                OnPropertyChanged(nameof(FechaNacimientoAno));
            }
        }

        public List<CentroDto> ListaCentros
        {
            get => _listaCentros;
            set
            {
                _listaCentros = value;
                OnPropertyChanged(nameof(ListaCentros));
            }
        }

        public CentroDto SelectedCentro
        {
            get => _selectedCentro;
            set
            {
                // Clearing the centre also raises HabilitarAseguradora; GetPagadores itself
                // returns at once for a null centre.
                _selectedCentro = value;
                OnPropertyChanged(nameof(SelectedCentro));
                OnPropertyChanged(nameof(HabilitarAseguradora));

                // Portal registration has no payer step, so payers are loaded only in the patient
                // flows.
                if (TipoAltaPacientes != TipoAltaPaciente.AltaUsuarioPortal)
                {
                    GetPagadores();
                }

                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public List<PagadorDto> ListaPagadores
        {
            get => _listaPagadores;
            set
            {
                _listaPagadores = value;
                OnPropertyChanged(nameof(ListaPagadores));
            }
        }

        public PagadorDto SelectedPagador
        {
            get => _selectedPagador;
            set
            {
                _selectedPagador = value;
                OnPropertyChanged(nameof(SelectedPagador));
                OnPropertyChanged(nameof(MostrarNumeroTarjeta));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
                // Each payer change clears the current groups and reloads them if the new payer
                // needs one.
                GetColectivos();
            }
        }

        public List<ColectivoDto> ListaColectivos
        {
            get => _listaColectivos;
            set
            {
                _listaColectivos = value;
                OnPropertyChanged(nameof(ListaColectivos));
            }
        }

        public ColectivoDto SelectedColectivo
        {
            get => _selectedColectivo;
            set
            {
                _selectedColectivo = value;
                OnPropertyChanged(nameof(SelectedColectivo));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public ObservableCollection<IdiomaModel> ListaIdiomas
        {
            get => _listaIdiomas;
            set
            {
                _listaIdiomas = value;
                OnPropertyChanged(nameof(ListaIdiomas));
            }
        }

        public IdiomaModel SelectedIdioma
        {
            get => _selectedIdioma;
            set
            {
                _selectedIdioma = value;
                OnPropertyChanged(nameof(SelectedIdioma));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public ObservableCollection<PaisModel> ListaPaises
        {
            get => _listaPaises;
            set
            {
                _listaPaises = value;
                OnPropertyChanged(nameof(ListaPaises));
            }
        }

        public PaisModel SelectedPaisNacionalidad
        {
            get => _selectedPaisNacionalidad;
            set
            {
                _selectedPaisNacionalidad = value;
                // Nationality also drives the phone prefix; assigning null clears
                // SelectedPaisPrefijo but leaves the typed PrefijoTelefono as it is.
                SelectedPaisPrefijo = value;
                OnPropertyChanged(nameof(SelectedPaisNacionalidad));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public PaisModel SelectedPaisPrefijo
        {
            get => _selectedPaisPrefijo;
            set
            {
                _selectedPaisPrefijo = value;
                if (value != null)
                {
                    // Goes through the PrefijoTelefono setter, so the full phone number is rebuilt
                    // with the country prefix.
                    PrefijoTelefono = value.Prefijo;
                }

                OnPropertyChanged(nameof(SelectedPaisPrefijo));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        public List<SexoModel> ListaSexo
        {
            get => _listaSexo;
            set
            {
                _listaSexo = value;
                OnPropertyChanged(nameof(ListaSexo));
            }
        }

        public SexoModel SelectedSexo
        {
            get => _selectedSexo;
            set
            {
                _selectedSexo = value;
                OnPropertyChanged(nameof(SelectedSexo));
                (OnEnviarCommand as Command)?.ChangeCanExecute();
            }
        }

        #endregion

        public bool EsDebug => AppManager.IsDesarrollo;

        public DateTime FECHA_DEFECTO = new DateTime(1900, 1, 1);

        #region Life cycle
        private async void VerPoliticaPrivacidad()
        {
            try
            {
                // Opens the privacy policy page in the device browser; any failure is swallowed,
                // so the tap simply does nothing.
                await DeviceManager.OpenInDeviceBrowser("http://www.hospital.example/es/pagina/politica-privacidad-pacientes/", false)
                               .ConfigureAwait(true);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Also updates IsFormularioValido, because ValidarFormulario sets it as a side effect.
        /// </summary>
        public bool EnviarFormularioCanExecute()
        {
            return ValidarFormulario();
        }

        public async void Initialize()
        {
            // Returns early only if centres are already loaded; a run that ended with no centres
            // is repeated the next time Initialize is called.
            if (_isInitialized && ListaCentros.Any())
            {
                return;
            }

            _isInitialized = true;
            IsBusy = true;

            // Metodo que obtienen los datos del formulario desde el servidor
            TituloPagina = TipoAltaPacientes == TipoAltaPaciente.AltaUsuarioPortal ? AppResources.Login_AltaUsuarioOnline : AppResources.Login_AltaPaciente;
            ContactoInfoText = TipoAltaPacientes == TipoAltaPaciente.AltaUsuarioPortal ? AppResources.Login_AltaPortalContactoInfo : AppResources.Login_AltaPacienteContactoInfo;

            // The booking message is read once and then cleared in Helpers.Extras, so it is not
            // shown again on a later form.
            MensajeReserva = Helpers.Extras.MensajeReservaHueco;
            OnPropertyChanged(nameof(MensajeReserva));
            Helpers.Extras.MensajeReservaHueco = null;

            GetCentros();
            GetIdiomas();
            // Only the country list is awaited. GetCentros and GetIdiomas run without being
            // awaited.
            await GetPaises();
            GetSexo();
            GetIdentificacion();
            // Only the country load is awaited, so this can clear IsBusy while the other loaders
            // are still running; those loaders set IsBusy themselves.
            Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Builds _telefonoCompleto from the prefix with "+" and spaces removed. Prefix 34 leaves
        /// the number bare; any other prefix is left-padded to four digits, so "+44" with "7700"
        /// gives "00447700". A blank phone is kept as is, and a null prefix leaves the previous
        /// value unchanged.
        /// </summary>
        private void ActualizarTelefonoCompleto()
        {
            try
            {
                if (_prefijoTelefono != null)
                {
                    var prefijo = _prefijoTelefono
                                  .Replace("+", "").Trim().Replace(" ", "");
                    if (prefijo == "34")
                    {
                        _telefonoCompleto = _telefono;
                    }
                    else
                    {
                        _telefonoCompleto = string.IsNullOrWhiteSpace(_telefono) ? _telefono : prefijo.PadLeft(4, '0') + _telefono;
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// ConfigureAwait(false) lets the continuation run off the UI thread, so the list and the
        /// selection are applied inside BeginInvokeOnMainThread.
        /// </summary>
        private async void GetCentros()
        {
            List<CentroDto> listaCentros;
            try
            {
                var respuesta = await WSCitas.ObtenerCentrosCita(null).ConfigureAwait(false);
                // A failed response yields an empty centre list rather than null.
                listaCentros = new List<CentroDto>();
                if (respuesta.Ok)
                {
                    listaCentros = JsonParser.Deserialize<List<CentroDto>>(respuesta.DatosRespuesta) ?? new List<CentroDto>();
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    ListaCentros = listaCentros;

                    // With stored appointment parameters, the centre with the same CentroId is
                    // preselected (null if none matches); otherwise the selection is cleared.
                    // Either assignment goes through the SelectedCentro setter, which starts the
                    // payer load.
                    if (PreferencesManager.CitaDatos?.CitaParametros is { } citaParametros)
                    {
                        SelectedCentro = ListaCentros.FirstOrDefault(c => c.CentroId == citaParametros.Centro?.CentroId);
                    }
                    else
                    {
                        SelectedCentro = null;
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.LogError("Excepción al obtener o seleccionar un centro por defecto", ex);
            }
        }

        /// <summary>
        /// Builds the payer list for the selected centre and applies it on the main thread.
        /// </summary>
        private async void GetPagadores()
        {
            if (_selectedCentro == null)
            {
                return;
            }

            IsBusy = true;
            var listaPagadoresDisponibles = new List<PagadorDto>();
            try
            {
                // In the appointment flow the only payer offered is the one stored in the
                // appointment parameters, and no service call is made.
                if (TipoAltaPacientes == TipoAltaPaciente.AltaPacienteCita)
                {
                    listaPagadoresDisponibles.Add(PreferencesManager.CitaDatos?.CitaParametros?.Pagador);
                }
                else
                {
                    var response = await WSCitas.ObtenerPagadores(_selectedCentro, null).ConfigureAwait(false);

                    if (response is { Ok: true })
                    {
                        listaPagadoresDisponibles = JsonParser.Deserialize<List<PagadorDto>>(response.DatosRespuesta) ?? new List<PagadorDto>();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Excepcion al obtener los pagadores", ex);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // An empty or failed payer response empties the list and the selection.
                    if (listaPagadoresDisponibles != null && listaPagadoresDisponibles.Any())
                    {
                        ListaPagadores = listaPagadoresDisponibles;
                        // Prefers the payer from the appointment parameters and falls back to the
                        // first one; setting it starts the group load.
                        SelectedPagador = ListaPagadores.FirstOrDefault(
                                              p => p.PagadorId == PreferencesManager.CitaDatos?.CitaParametros?.Pagador
                                                  ?.PagadorId) ?? ListaPagadores[0];
                    }
                    else
                    {
                        ListaPagadores = new List<PagadorDto>();
                        SelectedPagador = null;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogDebug("Excepcion al deserializar los pagadores", ex);
                }
                finally
                {
                    // IsBusy is cleared on the main thread after the list is applied, whether the
                    // load succeeded or failed.
                    IsBusy = false;
                }
            });
        }

        private async void GetColectivos()
        {
            // Groups load only for payers that require one; the previous payer's groups are cleared first.
            ListaColectivos = new List<ColectivoDto>();
            SelectedColectivo = null;
            // A null payer or one whose RequiereColectivo is false leaves the group list empty,
            // which ValidarFormulario accepts for such payers.
            if (_selectedPagador == null || (_selectedPagador != null && !_selectedPagador.RequiereColectivo))
            {
                return;
            }

            IsBusy = true;
            // Uses the centre and payer current at the time of the call.
            var responseColectivo = await WSCitas.ObtenerColectivos(_selectedCentro, _selectedPagador);

            var colectivos = new List<ColectivoDto>();
            if (responseColectivo is { Ok: true })
            {
                colectivos = JsonParser.Deserialize<List<ColectivoDto>>(responseColectivo.DatosRespuesta);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // A null deserialization result becomes an empty list.
                    ListaColectivos = colectivos ?? new List<ColectivoDto>();
                    if (ListaColectivos.Count > 0)
                    {
                        // Prefers the group stored with the payer in the appointment parameters
                        // and falls back to the first group.
                        SelectedColectivo = ListaColectivos.FirstOrDefault(
                                                p => p.ColectivoId == PreferencesManager.CitaDatos?.CitaParametros
                                                    ?.Pagador?.Colectivo?.ColectivoId) ?? ListaColectivos[0];
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogDebug("Excepcion al cargar los colectivos", ex);
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Loads identity document types. Portal registration puts an extra entry with
        /// TipoDocumentoId 0 before the server's list; it is added only when the call succeeds.
        /// </summary>
        private async void GetIdentificacion()
        {
            IsBusy = true;
            var response = await WSGenerico.ObtenerDocumentosIdentificacion();
            var listadocs = new List<TipoDocumentoIdentificacionDto>();

            if (response.Ok)
            {
                if (TipoAltaPacientes == TipoAltaPaciente.AltaUsuarioPortal)
                {
                    listadocs.Add(new TipoDocumentoIdentificacionDto {TipoDocumentoId = 0, NomTipoDocumento = "NHC"});
                }

                var documentos = JsonParser.Deserialize<List<TipoDocumentoIdentificacionDto>>(response.DatosRespuesta);
                if (documentos != null && documentos.Any())
                {
                    listadocs.AddRange(documentos);
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                ListaDocumentosIdentificacion = listadocs;
                if (listadocs.Any())
                {
                    // Selects the first entry, which for portal registration is the id 0 entry;
                    // the setter clears any typed document number.
                    SelectedTipoIdentificacion = ListaDocumentosIdentificacion[0];
                }
            });
        }

        /// <summary>
        /// Builds the language choices from a copy of Helper.Idiomas, so the RemoveAll below does
        /// not change the shared list.
        /// </summary>
        private void GetIdiomas()
        {
            try
            {
                var listaIdiomasDefecto = new List<IdiomaModel>(Helper.Idiomas);
                // Eliminar el idioma del sistema
                listaIdiomasDefecto.RemoveAll(i => i.Codigo == CodigosIdioma.System);
                // The current language is read here, off the main thread callback, and is matched
                // by Codigo when the list is applied.
                var idiomaSeleccionDefecto = Helper.GetIdiomaActual();

                Device.BeginInvokeOnMainThread(() =>
                {
                    ListaIdiomas = new ObservableCollection<IdiomaModel>(listaIdiomasDefecto);
                    // Se le asigna el idioma por defecto
                    SelectedIdioma = ListaIdiomas.FirstOrDefault(
                                         i => i.Codigo == idiomaSeleccionDefecto.Codigo)
                                     ?? ListaIdiomas.FirstOrDefault(i => i.Codigo == CodigosIdioma.es);
                });
            }
            catch (Exception ex)
            {
                Logger.LogFatal(ex);
            }
        }

        /// <summary>
        /// Awaited by Initialize, so the country list and its preselection are in place before sex
        /// options and document types are loaded.
        /// </summary>
        private async Task GetPaises()
        {
            // Obtenemos la lista de paises en segundo plano
            var listado = await _appManager.ServiceManager.GetListaPaises();

            ListaPaises = new ObservableCollection<PaisModel>(listado);

            // Una vez tenemos la lista lo asignamos nosotros mismos a los selectores de nacionalidad y prefijo
            foreach (var pais in listado)
            {
                // Case-insensitive substring match on the country name. Each matching country
                // overwrites the selection, so the last match in the list wins; with no match both
                // selections stay null.
                if (!pais.PaisNom.ToLower().Contains("españa"))
                {
                    continue;
                }

                // Setting the nationality also sets the prefix through its setter, so the prefix
                // is assigned twice with the same country.
                SelectedPaisPrefijo = pais;
                SelectedPaisNacionalidad = pais;
            }
        }

        private void GetSexo()
        {
            // ToList copies StaticEnums.ListaSexo, so the bound list is a separate list instance.
            ListaSexo = StaticEnums.ListaSexo.ToList();
        }

        #region Mensaje de validación

        /// <summary>
        /// Clears the message and restores the info bubble style; EnviarFormulario calls it once
        /// validation passes.
        /// </summary>
        private void ResetMensajeValidacion()
        {
            MensajeValidacion = null;
            MensajeValidacionStyle = ResourceHelper.GetResource("BubbleInfo") as Style;
        }

        private void SetMensajeValidacionError(string mensajeError)
        {
            // Posted to the main thread because EnviarFormulario can reach this point after awaits
            // that resumed on a background thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                MensajeValidacion = mensajeError;
                MensajeValidacionStyle = ResourceHelper.GetResource("BubbleAlert") as Style;
                // Asks the page to scroll to the top so the alert bubble is visible.
                _appManager.MessagingService.Send(Mensaje.ScrollInicio);
            });
        }

        #endregion

        /// <summary>
        /// Searches registrations already stored in preferences with three criteria in turn:
        /// document, first name and first surname; then first name, first surname and email; then
        /// both surnames, first name and phone, when a second surname was given. A match counts
        /// only if it has an NHC, so a stored entry without one yields null and the form goes to
        /// the server.
        /// </summary>
        private AltaPacienteDTO ExisteAltaPrevia(AltaPacienteDTO formularioAlta)
        {
            AltaPacienteDTO altaPaciente = null;
            var preferencias = PreferencesManager.Preferences;
            // With no stored registrations none of the criteria are tried, and the method returns
            // null.
            if (preferencias.ListaAltasCorrectas.Any())
            {
                if (!string.IsNullOrEmpty(formularioAlta.Documento))
                {
                    altaPaciente = preferencias.ListaAltasCorrectas.FirstOrDefault(
                        ac => ac.Documento == formularioAlta.Documento
                            && ac.Nombre == formularioAlta.Nombre
                            && ac.Apellido1 == formularioAlta.Apellido1);
                }

                if (altaPaciente is null)
                {
                    altaPaciente = preferencias.ListaAltasCorrectas.FirstOrDefault(
                        ac => ac.Nombre == formularioAlta.Nombre && ac.Apellido1 == formularioAlta.Apellido1 && ac.Email == formularioAlta.Email);
                }

                if (altaPaciente is null && !string.IsNullOrEmpty(formularioAlta.Apellido2))
                {
                    altaPaciente = preferencias.ListaAltasCorrectas.FirstOrDefault(
                        ac => ac.Nombre == formularioAlta.Nombre
                            && ac.Apellido1 == formularioAlta.Apellido1
                            && ac.Apellido2 == formularioAlta.Apellido2
                            && ac.Telefono == formularioAlta.Telefono);
                }

                // A match with a blank Nhc is dropped.
                altaPaciente = string.IsNullOrWhiteSpace(altaPaciente?.Nhc) ? null : altaPaciente;
                return altaPaciente;
            }

            return altaPaciente;
        }

        private async Task<bool> EnviarRecordatorioClave(string nhc)
        {
            bool isSuccess;
            try
            {
                // Reports only the Ok flag of the reminder call; an exception is written to the
                // console and counts as a failure.
                isSuccess = (await _appManager.ServiceManager.RecordarPassword(nhc, 0).ConfigureAwait(false)).Ok;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                isSuccess = false;
            }

            return isSuccess;
        }

        private async void EnviarFormulario()
        {
            try
            {
                // In the appointment flow email is optional, but the user must confirm that they
                // want to continue without it; choosing to go back ends the method before IsBusy
                // is set.
                if (EsEmailOpcional && string.IsNullOrWhiteSpace(_email))
                {
                    if (!await UIManager.DisplayAlert(AppResources.AltaPaciente_AvisoCorreo, "", AppResources.AltaPaciente_ContinuarSinCorreo, AppResources.Volver))
                    {
                        return;
                    }
                }

                IsBusy = true;

                _appManager.MessagingService.Send(Mensaje.ScrollInicio);
                // Asks the page to update the view model before the checks below run.
                _appManager.MessagingService.Send(Mensaje.LoginAltaUpdateViewModel);

                // Establecemos la fecha de nacimiento completa
                SetFechaNacimientoCompleta();

                if (ValidarFormulario())
                {
                    ResetMensajeValidacion();
                    // With no language chosen, falls back to the language whose IdiomaId is 1.
                    _selectedIdioma ??= ListaIdiomas.FirstOrDefault(i => i.IdiomaId == 1);

                    // Document type id 0 means the typed value is an NHC, so it is sent both as
                    // Nhc and as Documento; for other types Nhc stays null.
                    var formularioAlta = new AltaPacienteDTO
                    {
                        CentroBDId = _selectedCentro.CentroConexionId,
                        CentroFisicoId = _selectedCentro.CentroId,

                        NacionalidadId = SelectedPaisNacionalidad?.PaisID,
                        Nhc = _selectedTipoIdentificacion.TipoDocumentoId == 0 ? _documentoIdentificacion?.Trim() : null,
                        Documento = _documentoIdentificacion?.Trim(),
                        TipoDocumentoId = (short?) SelectedTipoIdentificacion.TipoDocumentoId,
                        Nombre = _nombre?.Trim(),
                        Apellido1 = _apellido1?.Trim(),
                        Apellido2 = _apellido2?.Trim(),
                        FechaNacimiento = FechaNacimientoCompleta,
                        SexoId = _selectedSexo?.SexoId,
                        IdiomaId = _selectedIdioma?.IdiomaId,
                        Email = _email?.Trim(),
                        Telefono = _telefonoCompleto?.Trim(),
                        PagadorId = _selectedPagador?.PagadorId,
                        ColectivoId = _selectedColectivo?.ColectivoId,
                        NumeroTarjeta = SelectedPagador?.NumeroTarjeta,
                        SoloAltaPortalOnline = TipoAltaPacientes == TipoAltaPaciente.AltaUsuarioPortal
                    };

                    // A local match skips the registration call entirely, so respuesta stays null.
                    var pacienteExiste = ExisteAltaPrevia(formularioAlta);
                    var respuesta = pacienteExiste is null ? await WSUsuario.AltaPaciente(formularioAlta) : null;
                    // The server refuses an already-registered patient with its NHC and phone in the data.
                    pacienteExiste ??= respuesta is { Ok: false } ? JsonParser.Deserialize<AltaPacienteDTO>(respuesta.DatosRespuesta) : null;

                    // An earlier registration kept on the phone (patient flows, which fill ListaAltasCorrectas) or one the
                    // server knows: a password reminder is sent instead of registering again, and the method returns whatever the outcome.
                    if (!string.IsNullOrWhiteSpace(pacienteExiste?.Nhc))
                    {
                        // Enviar recordatorio de contraseña al usuario
                        var envioEmail = await EnviarRecordatorioClave(pacienteExiste.Nhc);
                        // The modal shows the NHC and phone from the earlier registration; a
                        // failed reminder shows an error instead.
                        if (envioEmail)
                        {
                            var mensajeInfo = string.Format(AppResources.AltaPaciente_PacienteExiste, pacienteExiste.Nhc, pacienteExiste.Telefono);
                            Device.BeginInvokeOnMainThread(async () => { Helpers.Navigator.ShowModalPage(new Modal.AltaPacienteExistePage(mensajeInfo)); });
                        }
                        else
                        {
                            SetMensajeValidacionError(AppResources.Alta_ErrorPeticion);
                        }

                        return;
                    }

                    // Reached only when no earlier registration with an NHC was found; a null or
                    // failed response shows the server message or a generic error.
                    if (respuesta != null && respuesta.Ok)
                    {
                        int? pacienteId = null;
                        // Patient flows need the new PacienteId from the response; portal
                        // registration does not read one.
                        if (TipoAltaPacientes != TipoAltaPaciente.AltaUsuarioPortal)
                        {
                            pacienteId = JsonParser
                                .Deserialize<AltaPacienteDTO>(respuesta?.DatosRespuesta)?.PacienteId;
                            if (pacienteId == null)
                            {
                                SetMensajeValidacionError(respuesta?.MensajeUsuario ?? AppResources.ErrorPeticion);
                                return;
                            }
                        }

                        if (respuesta.Ok)
                        {
                            if (!string.IsNullOrWhiteSpace(respuesta.MensajeUsuario))
                            {
                                // A server message is shown before leaving the form; the call
                                // waits for the user to dismiss it.
                                await UIManager.DisplayAlert(respuesta.MensajeUsuario, "", AppResources.Continuar,
                                    "");
                            }

                            if (TipoAltaPacientes != TipoAltaPaciente.AltaUsuarioPortal)
                            {
                                // Patient registrations are stored with their date and with the
                                // new PacienteId as their Nhc when none was typed, so
                                // ExisteAltaPrevia can find them on a later attempt.
                                formularioAlta.FechaAlta = DateTime.Now;
                                formularioAlta.Nhc ??= pacienteId?.ToString();
                                PreferencesManager.Preferences.ListaAltasCorrectas.Add(formularioAlta);
                            }

                            if (TipoAltaPacientes == TipoAltaPaciente.AltaPacienteCita)
                            {
                                // In the appointment flow the new patient is attached to the
                                // stored appointment parameters before going to the appointment
                                // detail page.
                                PreferencesManager.CitaDatos.CitaParametros.Paciente = new PacienteDto
                                {
                                    PacienteId = pacienteId,
                                    CentroId = (int) formularioAlta.CentroBDId,
                                    NombreApellidos = $"{formularioAlta.Nombre} {formularioAlta.Apellido1} {formularioAlta.Apellido2}"
                                };
                                await _appManager.Navigator.GoToPage(Pagina.CitasDetalleCita, false, true);
                            }
                            else
                            {
                                Helpers.Navigator.GoBack();
                            }
                        }
                        else
                        {
                            // Si la respuesta erronea viene con un mensaje lo mostramos
                            SetMensajeValidacionError(respuesta?.MensajeUsuario ?? AppResources.ErrorPeticion);
                        }
                    }
                    else
                    {
                        SetMensajeValidacionError(respuesta?.MensajeUsuario ?? AppResources.ErrorPeticion);
                    }
                }
                else
                {
                    // Validation failure shows a generic fields-incorrect message; it does not
                    // name the field.
                    SetMensajeValidacionError(AppResources.Error_CamposIncorrectos);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal(
                    $"Excepcion fatal al enviar el formulario de alta de tipo: {TipoAltaPacientes}", ex);
                // Any exception ends in a generic error message, and the finally block still
                // clears IsBusy.
                SetMensajeValidacionError(AppResources.ErrorPeticion);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Pads the parts in place before parsing: "2", "5" and "86" become "02", "05" and "0086",
        /// which parses as the year 86. The padded parts go into the backing fields without raising
        /// their own PropertyChanged. If any part is blank the date becomes null and
        /// FechaNacimientoError is not raised again.
        /// </summary>
        public void SetFechaNacimientoCompleta()
        {
            // Concatenar la fecha de nacimiento
            if (!string.IsNullOrWhiteSpace(_fechaNacimientoDia)
                && !string.IsNullOrWhiteSpace(_fechaNacimientoMes)
                && !string.IsNullOrWhiteSpace(_fechaNacimientoAno))
            {
                _fechaNacimientoDia = _fechaNacimientoDia.PadLeft(2, '0');
                _fechaNacimientoMes = _fechaNacimientoMes.PadLeft(2, '0');
                _fechaNacimientoAno = _fechaNacimientoAno.PadLeft(4, '0');

                FechaNacimientoCompleta = Helper.StringToDateTime($"{_fechaNacimientoDia}/{_fechaNacimientoMes}/{_fechaNacimientoAno}", "dd/MM/yyyy");
                OnPropertyChanged(nameof(FechaNacimientoError));
            }
            else
            {
                FechaNacimientoCompleta = null;
            }
        }

        private bool ValidarFormulario()
        {
            // Every flow needs a centre and a non-blank full phone number, which in turn needs a
            // prefix (see ActualizarTelefonoCompleto).
            var isValid = _selectedCentro != null && !string.IsNullOrWhiteSpace(_telefonoCompleto);

            if (EsAltaPaciente)
            {
                // Patient flows also need first name, first surname, sex, a parsed birth date and
                // a payer, plus a group when the payer has RequiereColectivo set. For example, a
                // payer with RequiereColectivo and no group selected fails, while a payer without
                // that flag passes with no group.
                isValid = isValid
                          && !string.IsNullOrWhiteSpace(_nombre)
                          && !string.IsNullOrWhiteSpace(_apellido1)
                          && _selectedSexo != null
                          && FechaNacimientoCompleta != null && _selectedPagador != null
                          && (_selectedPagador.RequiereColectivo ? _selectedPagador.RequiereColectivo && _selectedColectivo != null : true);
            }
            else
            {
                // Portal registration needs only a document number besides the centre and phone.
                isValid = isValid && !string.IsNullOrWhiteSpace(_documentoIdentificacion);
            }

            // Stored so bindings can show the current validity, including when the check runs from
            // EnviarFormularioCanExecute.
            IsFormularioValido = isValid;

            return isValid;
        }

        #endregion
    }
}
