/*
 * Backs a settings screen. It holds bindable values for the version label, the platform, the phone
 * validation text, the language list and two switches that the server controls: appointment email
 * notices and surveys. Initialize fills the display values on the main thread, then asks the
 * server for both switch states when a user is logged in. A switch becomes available only when a
 * value comes back. User changes go through the CitasEmail and RecibirEncuestas setters, which
 * start fire-and-forget server updates; on a nonzero response code the update puts the field back
 * and shows the server message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class ConfiguracionViewModel : BaseViewModel
    {
        #region Private Helpers

        private string _versionName;
        private bool _isAndroid;
        private string _tokenFirebase;
        private string _telefono;
        /// <summary>
        /// Stays false until InicializaEstadosEmailEncuestas gets a value from the server; while
        /// false, the CitasEmail setter forces the switch off.
        /// </summary>
        private bool _isCitasEmailAvailable;
        private bool _isEncuestasAvailable;
        private bool _citasEmail;
        private bool _recibirEncuestas;
        private IdiomaModel _selectedIdioma;
        private System.Collections.ObjectModel.ObservableCollection<IdiomaModel> _listaIdiomas;
        private string _validacionTelefonoDescripcion;

        #endregion


        #region Bindable Commands

        public ICommand OnValidarTelefonoCommand { get; private set; }
        public ICommand OnDeleteUserInfo { get; private set; }
        /// <summary>
        /// Takes a string key that OnTappedCell matches against fixed names; an unknown key does
        /// nothing.
        /// </summary>
        public ICommand OnTappedSwitchCellCommand { get; private set; }
        public ICommand OnConfigurarNotificacionPushCommand { get; private set; }
        public ICommand OnCambiarClaveCommand { get; private set; }
        public ICommand OnRegistrarDispositivoCommand { get; private set; }
        #endregion

        #region Public Helpers


        /// <summary>
        /// Set to false when Initialize starts and to true only at the end of its main-thread
        /// block, or in its catch, so a caller can poll it.
        /// </summary>
        public bool Initialized { get; set; }
        public string VersionName
        {
            get => _versionName;
            set
            {
                _versionName = value;
                OnPropertyChanged(nameof(VersionName));
            }
        }

        public bool IsAndroid
        {
            get => _isAndroid;
            set
            {
                _isAndroid = value;
                OnPropertyChanged(nameof(IsAndroid));
            }
        }

        /// <summary>
        /// Read from GestorUsuarios on every access and raises no change notification of its own.
        /// </summary>
        public bool IsUsuarioLogado => GestorUsuarios.UsuarioLogado != null;

        public string TokenFirebase
        {
            get => _tokenFirebase;
            set
            {
                _tokenFirebase = value;
                OnPropertyChanged(nameof(TokenFirebase));
            }
        }

        public string Telefono
        {
            get => _telefono;
            set
            {
                _telefono = value;
                OnPropertyChanged(nameof(Telefono));
            }
        }

        public bool FirstTime { get; set; }

        public bool IsCitasEmailAvailable
        {
            get => _isCitasEmailAvailable;
            set
            {
                _isCitasEmailAvailable = value;
                OnPropertyChanged(nameof(IsCitasEmailAvailable));
            }
        }

        public bool IsEncuestasAvailable
        {
            get => _isEncuestasAvailable;
            set
            {
                _isEncuestasAvailable = value;
                OnPropertyChanged(nameof(IsEncuestasAvailable));
            }
        }

        public bool CitasEmail
        {
            get => _citasEmail;
            set
            {
                // Any write while the server has not confirmed the feature snaps the bound switch
                // back to off, because the notification fires even though the field was already
                // false.
                if (!IsCitasEmailAvailable)
                {
                    this._citasEmail = false;
                    OnPropertyChanged(nameof(CitasEmail));
                    return;
                }

                // The alert is queued on the main thread because the setter can be called from a
                // binding on any thread; the switch is then forced off.
                if (!IsUsuarioLogado)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await UIManager.DisplayAlert(AppResources.Configuracion_DebeIniciarSesion, "", "Ok").ConfigureAwait(true);
                    });
                    this._citasEmail = false;
                    OnPropertyChanged(nameof(CitasEmail));
                    return;
                }

                // Setting the current value is a no-op; the revert in CambiaEstadoAvisoEmail and the
                // initial load write the field directly, so neither is sent back to the server.
                if (_citasEmail == value)
                    return;

                // The field is updated before the server call starts, so CambiaEstadoAvisoEmail
                // can restore the old value as !estado if the server rejects it.
                _citasEmail = value;
                CambiaEstadoAvisoEmail(value);
                OnPropertyChanged(nameof(CitasEmail));
            }
        }

        public bool RecibirEncuestas
        {
            get => _recibirEncuestas;
            set
            {
                // Same rule as CitasEmail: without server confirmation, the switch is held at
                // false.
                if (!IsEncuestasAvailable)
                {
                    this._recibirEncuestas = false;
                    OnPropertyChanged(nameof(RecibirEncuestas));
                    return;
                }

                // A logged-out user or an unchanged value skips the server call but still reaches
                // the preference write below.
                if (IsUsuarioLogado && _recibirEncuestas != value)
                {
                    ///Las preferencias para guardar en la colección de encuestas está en CambiaEstadoRecibirEncuestas
                    _recibirEncuestas = value;
                    CambiaEstadoRecibirEncuestas(value);
                    OnPropertyChanged(nameof(RecibirEncuestas));
                }

                // Runs on every set that passes the availability check, so the stored preference
                // always mirrors the field, even when nothing changed.
                PreferencesManager.Preferences.RecibirEncuestas = this.RecibirEncuestas;
            }
        }

        public IdiomaModel SelectedIdioma
        {
            get => _selectedIdioma;
            set
            {
                _selectedIdioma = value;
                OnPropertyChanged(nameof(SelectedIdioma));
            }
        }

        /// <summary>
        /// Applies a language chosen in the list. SelectedIdioma is updated at once, but the stored
        /// preference, the culture, the server and the app reload change only when the view model
        /// is not busy and the code differs from the stored one.
        /// </summary>
        public async Task CambiarIdioma(IdiomaModel idioma)
        {
            try
            {
                if (idioma == null)
                    return;
                SelectedIdioma = idioma;

                if (PreferencesManager.Preferences?.IdiomaSelector == null)
                {
                    // When no language is stored yet, the first entry of Helper.Idiomas is taken
                    // as the current one before comparing.
                    PreferencesManager.Preferences.IdiomaSelector = Helper.Idiomas.FirstOrDefault();
                }

                if (IsBusy || PreferencesManager.Preferences.IdiomaSelector.Codigo == idioma.Codigo)
                    return;

                // The preference is changed before the culture refresh and the server call, and is
                // saved before ReloadApp, so the saved choice is in place when the app reloads.
                PreferencesManager.Preferences.IdiomaSelector = idioma;
                Helper.GetCurrentCulture(true);
                await WSConfiguracion.ActualizarIdioma().ConfigureAwait(false);
                await PreferencesManager.SavePreference(TipoPreferencia.Preferencias, nameof(CambiarIdioma)).ConfigureAwait(true);
                Navigator.ReloadApp();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; by then the in-memory preference may already
                // hold the new language.
                Logger.LogError(ex.ToString(), callerName: nameof(CambiarIdioma));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<IdiomaModel> ListaIdiomas
        {
            get => _listaIdiomas;
            set
            {
                _listaIdiomas = value;
                OnPropertyChanged(nameof(ListaIdiomas));
            }
        }

        public string ValidacionTelefonoDescripcion
        {
            get => _validacionTelefonoDescripcion;
            set
            {
                _validacionTelefonoDescripcion = value;
                OnPropertyChanged(nameof(ValidacionTelefonoDescripcion));
            }
        }

        /// <summary>
        /// async void started by the CitasEmail setter, so the setter cannot await it or see its
        /// failures. A null result or CodigoRespuesta 0 counts as success and leaves the new value.
        /// </summary>
        private async void CambiaEstadoAvisoEmail(bool estado)
        {
            try
            {
                IsBusy = true;
                var errResult = await _appManager.ServiceManager.SetEstadoAvisoEmail(estado);
                if (errResult != null && errResult.CodigoRespuesta != 0)
                {
                    // Puts the switch back without the setter, so nothing is sent again.
                    _citasEmail = !estado;
                    OnPropertyChanged(nameof(CitasEmail));
                    await UIManager.DisplayAlert(errResult.MensajeRespuesta, "", "Ok").ConfigureAwait(true);
                }

                // Cleared on both the success and rejection paths; the catch clears it too, so an
                // exception cannot leave the screen busy.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), callerName: nameof(CambiaEstadoAvisoEmail));
                IsBusy = false;
            }
        }

        /// <summary>
        /// Fire-and-forget counterpart for surveys, started by the RecibirEncuestas setter after
        /// its field is already set.
        /// </summary>
        private async void CambiaEstadoRecibirEncuestas(bool estado)
        {
            try
            {
                IsBusy = true;
                // Turning surveys off empties the stored Encuestas collection before the server
                // answers, and it stays empty even if the server rejects the change.
                if (!estado)
                {
                    //Reinicio las encuestas con el nuevo estado
                    try { PreferencesManager.Preferences.Encuestas.Clear(); } catch { }
                }
                var errResult = await _appManager.ServiceManager.SetEstadoRecibirEncuestas(estado);
                if (errResult != null && errResult.CodigoRespuesta != 0)
                {
                    // Like the email revert, the switch goes back without the setter.
                    _recibirEncuestas = !estado;
                    // The stored preference is reverted with the field so both agree after a
                    // rejection.
                    PreferencesManager.Preferences.RecibirEncuestas = _recibirEncuestas;
                    OnPropertyChanged(nameof(RecibirEncuestas));
                    await UIManager.DisplayAlert(errResult.MensajeRespuesta, "", "Ok").ConfigureAwait(true);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), callerName: nameof(CambiaEstadoRecibirEncuestas));
                IsBusy = false;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// IsBusy starts true and stays true until InicializaEstadosEmailEncuestas clears it; both
        /// switches start unavailable, so no server-backed change can happen before the server
        /// state is known.
        /// </summary>
        public ConfiguracionViewModel()
        {
            this.IsBusy = true;
            this.OnValidarTelefonoCommand = new Command(this.ValidarTelefono);
            this.OnTappedSwitchCellCommand = new Command<string>(this.OnTappedCell);
            this.OnConfigurarNotificacionPushCommand = new Command(this.OnConfigurarNotificacionPush);
            this.OnCambiarClaveCommand = new Command(this.GoToCambiarClave);
            IsCitasEmailAvailable = false;
            IsEncuestasAvailable = false;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// async void: callers cannot await it, and Initialized becomes true only when the queued
        /// main-thread block runs.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                IsBusy = true;
                this.Initialized = false;
                // The display values are set inside a queued main-thread block;
                // InicializaEstadosEmailEncuestas starts right after without waiting, so its
                // server calls may begin before this block runs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsAndroid = Device.RuntimePlatform == "Android";
                    IsCitasEmailAvailable = false;
                    IsEncuestasAvailable = false;
                    TokenFirebase = PreferencesManager.Preferences.Token;
                    // Shown in brackets; string concatenation turns a null phone into an empty
                    // string, so with nothing stored the label reads "[]".
                    Telefono = "[" + PreferencesManager.Preferences.Telefono + "]";
                    // The validated text is chosen only when a non-blank phone is stored.
                    ValidacionTelefonoDescripcion = string.IsNullOrWhiteSpace(PreferencesManager.Preferences.Telefono) ? AppResources.Configuracion_ValidacionTelefono_Descripcion : AppResources.Configuracion_ValidacionTelefono_DescripcionValidado;
                    ListaIdiomas = new System.Collections.ObjectModel.ObservableCollection<IdiomaModel>(Helper.Idiomas);
                    // Matched by Codigo against the stored selector; a missing selector or an
                    // unknown code gives null, and the first list entry is used instead.
                    var idiomaSeleccionado = this.ListaIdiomas.Where(idi => idi.Codigo == PreferencesManager.Preferences?.IdiomaSelector?.Codigo)?.FirstOrDefault();
                    if (idiomaSeleccionado == null)
                        idiomaSeleccionado = _listaIdiomas[0];
                    SelectedIdioma = idiomaSeleccionado;
                    // Built as the version name, " - Build ", the build number and the platform in
                    // parentheses, for example "2.1 - Build 45 (Android)".
                    VersionName = DeviceManager.GetVersionName() + " - Build " + DeviceManager.GetBuildNumber().ToString() + " (" + Device.RuntimePlatform + ")";
                    Initialized = true;
                });
                InicializaEstadosEmailEncuestas();
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepcion inicializando las preferencias (ConfiguracionViewModel.Initialize)", ex);
                // Set even on failure so anything waiting on Initialized does not wait forever.
                Initialized = true;
            }
        }

        private async void InicializaEstadosEmailEncuestas()
        {
            try
            {
                IsBusy = true;
                bool? estadoAvisoEmail = null;
                bool? estadoRecibirEncuestas = null;
                // With no logged-in user both states stay null, and the switches remain
                // unavailable and off.
                if (IsUsuarioLogado)
                {
                    // ConfigureAwait(false) means the code after these awaits may run off the UI
                    // thread, which is why the property updates below are queued with
                    // BeginInvokeOnMainThread.
                    estadoAvisoEmail = await _appManager.ServiceManager.GetEstadoAvisoEmail().ConfigureAwait(false);
                    estadoRecibirEncuestas = await _appManager.ServiceManager.GetEstadoRecibirEncuestas().ConfigureAwait(false);
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // Recomputed here because the stored phone may have changed since
                        // Initialize set it.
                        ValidacionTelefonoDescripcion = string.IsNullOrWhiteSpace(PreferencesManager.Preferences.Telefono) ? AppResources.Configuracion_ValidacionTelefono_Descripcion : AppResources.Configuracion_ValidacionTelefono_DescripcionValidado;

                        // Each switch becomes available only when the server returned a value for
                        // it; a null from the service leaves that switch disabled.
                        if (estadoAvisoEmail.HasValue)
                        {
                            IsCitasEmailAvailable = true;
                            // The server's value goes to the field, not the setter, so it is not sent back.
                            _citasEmail = estadoAvisoEmail.Value;
                            OnPropertyChanged(nameof(CitasEmail));
                        }

                        if (estadoRecibirEncuestas.HasValue)
                        {
                            IsEncuestasAvailable = true;
                            // Written to the field as well, so it is not sent back to the server,
                            // and copied to the stored preference.
                            _recibirEncuestas = estadoRecibirEncuestas.Value;
                            PreferencesManager.Preferences.RecibirEncuestas = _recibirEncuestas;
                            OnPropertyChanged(nameof(RecibirEncuestas));
                        }
                    }
                    catch { }
                });
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepcion inicializando las preferencias (InicializaEstadosEmailEncuestas)", ex);
            }
            finally
            {
                // Runs when the server calls finish, which can be before the queued main-thread
                // block has applied their results.
                IsBusy = false;
            }
        }

        #region OnXXX

        public void OnConfigurarNotificacionPush()
        {
            try
            {
                // Opens the device's settings page for this app; a failure is only logged at debug
                // level.
                DeviceManager.OpenAppSettings();
            }
            catch (Exception)
            {
                Logger.LogDebug("Excepción " + nameof(OnConfigurarNotificacionPush));
            }
        }

        #endregion
        #endregion

        #region Tapped

        private async void OnTappedCell(string cell)
        {
            try
            {
                // Keys come from the view's command parameter. The two switch keys toggle through
                // the property setters, so a tap gets the same availability, login and server
                // checks as a direct binding change.
                switch (cell)
                {
                    case "CitasEmail":
                        this.CitasEmail = !this.CitasEmail;
                        break;
                    case "Encuestas":
                        this.RecibirEncuestas = !this.RecibirEncuestas;
                        break;
                    case "TerminosDeUso":
                        await _appManager.Navigator.GoToPage(Pagina.InformacionLicencia).ConfigureAwait(true);
                        break;
                    case "Privacidad":
                        // Opens a fixed page in the device browser rather than inside the app.
                        await DeviceManager.OpenInDeviceBrowser("http://www.clinica.example/es/pagina/politica-privacidad-pacientes/").ConfigureAwait(false);
                        break;
                    case "Legal":
                        await DeviceManager.OpenInDeviceBrowser("http://www.clinica.example/es/pagina/aviso-legal/").ConfigureAwait(false);
                        break;
                    case "Version":
                        // In development builds the tap shows the publication mode in an alert
                        // instead of opening the store page for the current platform.
                        if (AppManager.IsDesarrollo)
                        {
                            await UIManager.DisplayAlert(AppManager.ModoPublicacion.ToString(), "", "Ok").ConfigureAwait(true);
                        }
                        else
                            await DeviceManager.OpenInDeviceBrowser(Device.RuntimePlatform == "Android"
                                ? "https://play.google.com/store/apps/details?id=com.example.pacientesapp"
                                : "https://itunes.apple.com/es/app/app-pacientes/id000000000?mt=8")
                                .ConfigureAwait(false);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from navigation or the browser are logged and not shown to the user.
                Logger.LogError(ex.ToString(), callerName: nameof(OnTappedCell));
            }
        }
        #endregion
        #region GoTo

        private async void GoToCambiarClave()
        {
            try
            {
                // Changing the password needs a logged-in user; without one an alert is shown and
                // no navigation happens.
                if (GestorUsuarios.UsuarioLogado == null)
                {
                    await UIManager.DisplayAlert(AppResources.Configuracion_DebeIniciarSesion, "", "Ok").ConfigureAwait(true);
                    return;
                }
                await _appManager.Navigator.GoToPage(Pagina.ModificarPassword).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), callerName: nameof(GoToCambiarClave));
            }
        }

        #endregion

        #region Validacion de Télefono

        private async void ValidarTelefono()
        {
            try
            {
                // Opens the SMS validation page with no login check.
                await _appManager.Navigator.GoToPage(Pagina.ValidacionSMS).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), callerName: nameof(ValidarTelefono));
            }
        }

        #endregion
    }
}
