/*
 * Drives a two-step phone verification screen: the user picks a country and number, asks the
 * server to send an SMS, then types the received code to validate it. The progress of that flow
 * (phone, expected code, device code, start time, whether it began) lives in
 * Preferences.EstadoValidacionSMS and is saved with SavePreference, so a new instance resumes at
 * the code-entry step. After each SMS request a one-second timer keeps the retry button disabled
 * for MAX_TIME seconds and shows the countdown in its text. Every successful path, whether from
 * the server saying the number is already validated or from a correct code, ends in
 * ConfirmarValidacion, which shows a message and navigates to the main menu.
 */
using AppPacientes.Debug;
using AppPacientes.Locale;
using AppPacientes.Models;
using AppPacientes.Models.Enums;
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static AppPacientes.Helpers.AppManager;
using static AppPacientes.Helpers.DeviceManager;
using static AppPacientes.Helpers.PreferencesManager;
using AppPacientes.Helpers;
using static AppPacientes.Helpers.UIManager;

namespace AppPacientes.Views
{
    public class ValidacionSMSViewModel : BaseViewModel
    {
        /// <summary>
        /// Seconds left in the retry countdown, shared by every tick of the timer and reset to
        /// MAX_TIME when it reaches zero; MAX_TIME is a constant, so using it before its
        /// declaration is fine.
        /// </summary>
        private int timer = MAX_TIME;
        private const int MAX_TIME = 30; 
        private string _textoVolverIntentar;

        public string TextoVolverIntentar
        {
            get { return _textoVolverIntentar; }
            set { _textoVolverIntentar = value; OnPropertyChanged("TextoVolverIntentar"); }
        }

        private bool _isBotonIntentarEnabled;

        public bool IsBotonIntentarEnabled
        {
            get { return _isBotonIntentarEnabled; }
            set { _isBotonIntentarEnabled = value; OnPropertyChanged("IsBotonIntentarEnabled"); }
        }
        /// <summary>
        /// Starts the retry countdown only while the code-entry step is active and fewer than
        /// MAX_TIME seconds have passed since the saved start time. When resuming, the countdown
        /// still begins from the current value of the timer field, not from the time actually left.
        /// </summary>
        private void SetTemporizador()
        {
            TextoVolverIntentar = AppResources.ValidacionSMS_VolverIntentarlo ?? "";
            if (!IsValidarCodigo)
                return;

            if(Preferences.EstadoValidacionSMS.HoraInicioValidacion.HasValue)
            {
                var secondsFromStart = (DateTime.Now - Preferences.EstadoValidacionSMS.HoraInicioValidacion.Value).TotalSeconds;
                if(secondsFromStart > MAX_TIME)
                    return;
            }

            IsBotonIntentarEnabled = false;
            Device.StartTimer(TimeSpan.FromSeconds(1), ActualizarTextoBoton);
        }

        /// <summary>
        /// Timer callback: returning true keeps Device.StartTimer ticking, false stops it. Starting
        /// from 30, the first tick gives 29 and the text "... (00:29)"; the tick that reaches 0
        /// resets the counter to 30, restores the plain text and enables the button.
        /// </summary>
        private bool ActualizarTextoBoton()
        {
            timer--;
            string tiempoFormato = string.Format("00:{0:00}", timer);

            if (timer <= 0)
            {
                timer = MAX_TIME;
                Device.BeginInvokeOnMainThread(() =>
                {
                    TextoVolverIntentar = AppResources.ValidacionSMS_VolverIntentarlo ?? ""; ;
                    IsBotonIntentarEnabled = true;
                });
                return false; // Detiene el temporizador
            }


            Device.BeginInvokeOnMainThread(() =>
            {
                TextoVolverIntentar = AppResources.ValidacionSMS_VolverIntentarlo + " ("+tiempoFormato+")"; 
            });
            return true;
        }

        private ObservableCollection<PaisModel> _listaPaises = new ObservableCollection<PaisModel>();
        public ObservableCollection<PaisModel> ListaPaises
        {
            get { return _listaPaises; }
            set { _listaPaises = value; OnPropertyChanged("ListaPaises"); }
        }

        private string _placeholderTelefono;
        public string PlaceholderTelefono
        {
            get { return _placeholderTelefono; }
            set { _placeholderTelefono = value; OnPropertyChanged("PlaceholderTelefono"); }
        }

        private string _placeholderCodigo;
        public string PlaceholderCodigo
        {
            get { return _placeholderCodigo; }
            set { _placeholderCodigo = value; OnPropertyChanged("PlaceholderCodigo"); }
        }

        private string _textoDescripcion;
        public string TextoDescripcion
        {
            get { return _textoDescripcion; }
            set { _textoDescripcion = value; OnPropertyChanged("TextoDescripcion"); }
        }

        private PaisModel _selectedPais;
        /// <summary>
        /// Copies the chosen country's prefix into the current Telefono and raises Telefono as
        /// changed, since the change happens inside that object and bindings on it would not
        /// otherwise refresh.
        /// </summary>
        public PaisModel SelectedPais
        {
            get { return _selectedPais; }
            set
            {
                _selectedPais = value;
                OnPropertyChanged("SelectedPais");
                if (Telefono != null)
                {
                    Telefono.Prefijo = _selectedPais?.Prefijo;
                }
                OnPropertyChanged("Telefono");
            }
        }

        private TelefonoModel _telefono;
        public TelefonoModel Telefono
        {
            get { return _telefono; }
            set { _telefono = value; OnPropertyChanged("Telefono"); }
        }

        private bool _isValidarCodigo; 
        public bool IsValidarCodigo
        {
            get { return _isValidarCodigo; }
            set { _isValidarCodigo = value; OnPropertyChanged("IsValidarCodigo"); }
        }

        private string _codigoValidacion; 
        public string CodigoValidacion
        {
            get { return _codigoValidacion; }
            set { _codigoValidacion = value; OnPropertyChanged("CodigoValidacion"); }
        }

        /// <summary>
        /// Read-only label built from the phone stored in preferences; null when none is stored,
        /// and no change notification is ever raised for it.
        /// </summary>
        public string TextoNumeroValidado
        {
            get { 
                    var telefono = Preferences.Telefono;
                    if(!string.IsNullOrWhiteSpace(telefono))
                        return AppResources.TelefonoMovil + ": " + telefono;
                    else
                        return null;
                }
        }

        public ICommand OnEnviarSMS { get; private set; }
        public ICommand OnValidarCodigo { get; private set; }
        public ICommand OnVolverIntentarlo { get; private set; }

        /// <summary>
        /// Starts busy until Initialize finishes. IsValidarCodigo must be read from the saved state
        /// before SetTemporizador runs, otherwise the countdown returns early and a resumed flow
        /// gets no countdown.
        /// </summary>
        public ValidacionSMSViewModel()
        {
            IsBusy = true;
            PlaceholderTelefono = AppResources.Ejemplo + ": 266554525";
            PlaceholderCodigo = AppResources.Validacion_EscribaCodigo;
            IsValidarCodigo = Preferences.EstadoValidacionSMS.IsValidacionIniciada;
            IsBotonIntentarEnabled = true;
            SetTemporizador();
            OnEnviarSMS = new Command(EnviarSMS);
            OnValidarCodigo = new Command(ValidarCodigoSMS);
            OnVolverIntentarlo = new Command(VolverIntentar);

            TextoDescripcion = AppResources.ValidacionSMS_Descripcion;
        }

        /// <summary>
        /// Called separately after construction. Telefono is created before the country list loads,
        /// so that when GetPaises sets SelectedPais, the setter can push the prefix into it. If a
        /// validation was already started, the server is asked whether the saved phone is validated
        /// and, if so, the flow is completed right away.
        /// </summary>
        public async void Initialize()
        {
            try
            {
                Telefono = new TelefonoModel() { Prefijo = SelectedPais?.Prefijo };
                if (Preferences?.EstadoValidacionSMS?.IsValidacionIniciada == true)
                {
                    IsBusy = true;
                    var respuesta= await _appManager.ServiceManager.EstaTelefonoValidado(Preferences.EstadoValidacionSMS.Telefono);
                    if(respuesta != null)
                    {
                        if(respuesta.Estado)
                        {
                            ConfirmarValidacion();
                        }
                    }
                }
                
                // ListaPaises starts as an empty collection, so countries are fetched once unless
                // a list has already been loaded.
                if(ListaPaises==null || ListaPaises.Count==0)
                {
                    await GetPaises();
                }
                

                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogFatal(string.Format("{0}. Excepción al comprobar la validación del dispositivo o al obtener la lista de países. IsValidacionIniciada {1}",nameof(Initialize), Preferences?.EstadoValidacionSMS?.IsValidacionIniciada),ex, nameof(Initialize));
                IsBusy = false;
            }
        }

        /// <summary>
        /// ConfigureAwait(false) lets the continuation run off the UI thread, so the bound
        /// collection and the selection are updated through the main thread. The loop does not stop
        /// at the first match: the last country whose name contains "ESPAÑA" (case-sensitive)
        /// becomes the default.
        /// </summary>
        private async Task  GetPaises()
        {
            var paises = await AppManager.Instance.ServiceManager.GetListaPaises().ConfigureAwait(false);
            if (paises != null)
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => 
                {
                    ListaPaises = new ObservableCollection<PaisModel>(paises);
                    foreach (PaisModel item in ListaPaises)
                    {
                        if(item.PaisNom.Contains("ESPAÑA"))
                        {
                            SelectedPais = item;
                            
                        }
                    }
                });
             }
        }

        /// <summary>
        /// First step of the flow. In order it checks for telephony, requires a country and a
        /// number, asks the server whether the number is already validated, asks the user to
        /// confirm the number, and only then requests the SMS.
        /// </summary>
        private async void EnviarSMS()
        {
            IsBusy = true;
            try
            {
                if (!HasTelephony())
                {
                    await DisplayAlert(AppResources.ErrorTelefonia, "", "Ok");
                    IsBusy = false;
                    return;
                }

                if (SelectedPais == null || Telefono?.Numero == null || string.IsNullOrWhiteSpace(Telefono?.PrefijoNumero?.Trim()))
                {
                    await DisplayAlert(AppResources.ValidacionSMS_ErrorTelefono, "", "Ok");
                    IsBusy = false;
                    return;

                }

                var telefonoCompleto = Telefono.PrefijoNumero;
                // The full number is written to the saved state here, before confirmation; it is
                // only persisted by the SavePreference call that follows a successful request.
                Preferences.EstadoValidacionSMS.Telefono = telefonoCompleto;

                var respuestaTelefonoValidado = await _appManager.ServiceManager.EstaTelefonoValidado(telefonoCompleto).ConfigureAwait(false);
                if(respuestaTelefonoValidado!=null)
                {
                    if(respuestaTelefonoValidado.Estado)
                    {
                        await DisplayAlert(AppResources.ValidacionSMS_YaValidado, "", "Ok");
                        // IsBusy is left set on this path; ConfirmarValidacion clears it after
                        // navigating.
                        ConfirmarValidacion();
                        return;
                    }
                }
                

                if (!await DisplayConfirmacion(AppResources.ValidacionSMS_Confirmar + "\n+" + Telefono.PrefijoNumero, ""))
                {
                    IsBusy = false;
                    return;
                }

                // A null response, Estado false or a blank code all fall through to the generic
                // SMS error alert below.
                Respuesta respuestaSMS = await _appManager.ServiceManager.SolicitaValidacionTelefono(telefonoCompleto);
                
                if (respuestaSMS?.Estado == true)
                {
                    if (!string.IsNullOrWhiteSpace(respuestaSMS.SolicitaValidacionTelefonoCodigoSMS.ToString()))
                    {
                        // The expected code, device code and start time are persisted together.
                        // The start time is what lets SetTemporizador decide after a restart
                        // whether the retry wait has already run out.
                        Preferences.EstadoValidacionSMS.CodigoValidacion = respuestaSMS.SolicitaValidacionTelefonoCodigoSMS.ToString();
                        Preferences.EstadoValidacionSMS.CodigoDispositivo = respuestaSMS.SolicitaValidacionTelefonoCodigoDispositivo;
                        Preferences.EstadoValidacionSMS.IsValidacionIniciada = true;
                        Preferences.EstadoValidacionSMS.HoraInicioValidacion = DateTime.Now;
                        await SavePreference(TipoPreferencia.Preferencias, "EnviarSMS");
                        IsValidarCodigo = true;
                        SetTemporizador();

                        // In debug mode the received code is displayed and pre-filled into the
                        // input.
                        if (AppManager.ModoDebug)
                        {
                            await DisplayAlert("Código de validación:\n" + Preferences.EstadoValidacionSMS.CodigoValidacion, "MODO DEBUG ACTIVO", "Ok");
                            CodigoValidacion = Preferences.EstadoValidacionSMS.CodigoValidacion;
                        }
                        IsBusy = false; 
                        return;
                    }
                }

                await DisplayAlert(AppResources.ValidacionSMS_ErrorSMS, "", "Ok");
                IsBusy = false;
                return;
            }
            catch (Exception ex)
            {
                Logger.LogFatal(string.Format("Excepción al validar el SMS para el teléfono {0}", Telefono),ex, nameof(EnviarSMS));
            }
            IsBusy = false;

        }

        /// <summary>
        /// The typed code is first compared with the one stored from the SMS request, and the
        /// server is called only on an exact match, passing the phone, the code and the device code
        /// saved with it. Any exception, including a null result, is only logged.
        /// </summary>
        private async void ValidarCodigoSMS()
        {
            try
            {
                if (Preferences.EstadoValidacionSMS.CodigoValidacion == CodigoValidacion)
                {
                    var resultado = await _appManager.ServiceManager.ValidarTelefono(Preferences.EstadoValidacionSMS.Telefono, CodigoValidacion, Preferences.EstadoValidacionSMS.CodigoDispositivo);
                    if (resultado.Estado)
                    {
                        ConfirmarValidacion();
                    }
                    else
                    {
                        await DisplayAlert(AppResources.ValidacionSMS_ErrorValidacion, "", "Ok");
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.ValidacionSMS_ErrorValidacion, "", "Ok");
                }

                IsBusy = false;

            }
            catch(Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(ValidarCodigoSMS));
            }
        }

        /// <summary>
        /// Throws away the whole saved validation state (phone, codes and start time) by replacing
        /// it with a new model, persists that, and returns the view to the phone-entry step.
        /// </summary>
        private async void VolverIntentar()
        {
            try
            {
                Preferences.EstadoValidacionSMS = new ValidacionSmsModel();
                await SavePreference(TipoPreferencia.Preferencias, "VolverIntentar");
                IsValidarCodigo = false;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(VolverIntentar));
            }
        }

        /// <summary>
        /// Shared ending for every successful path. ConfirmarValidacionTelefono is awaited before
        /// the success alert, so the alert and navigation to the main menu happen only if that call
        /// completes without throwing. Since it is async void, callers continue immediately without
        /// waiting for it.
        /// </summary>
        private async void ConfirmarValidacion()
        {
            try
            {
              
                await ConfirmarValidacionTelefono().ConfigureAwait(false);
                await DisplayAlert(AppResources.ValidacionSMS_Correcto, "", "Ok");
                await AppManager.Instance.Navigator.GoToPage(Pagina.MenuPrincipal, false, false);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.ToString(), null, nameof(ConfirmarValidacion));
            }

        }
    }
}
