using System;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.Services;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Online ambulance request to the address of the phone's position, which stays valid for a
    /// short countdown; or the request by phone through the centres list.
    /// </summary>
    public class PedirAmbulanciaViewModel : BaseViewModel
    {
        /// <summary>
        /// Seconds an obtained position may be sent before it has to be obtained again.
        /// </summary>
        private const int SEGUNDOS_VALIDEZ_POSICION = 60;

        private bool _enableOnline;
        private string _telefono;
        private string _direccion;
        private string _timer;
        private int _segundosRestantes;
        private bool _timerActivo;

        public ICommand OnSolicitarOnline { get; private set; }
        public ICommand OnSolicitarTelefono { get; private set; }
        public ICommand OnObtenerPosicionCommand { get; private set; }

        /// <summary>
        /// Set by the page while it is shown; the countdown stops when it is false.
        /// </summary>
        public bool IsPageVisible { get; set; }

        /// <summary>
        /// The online request is possible only while the position is valid.
        /// </summary>
        public bool EnableOnline
        {
            get => _enableOnline;
            set
            {
                _enableOnline = value;
                OnPropertyChanged(nameof(EnableOnline));
            }
        }

        /// <summary>
        /// The validated phone, where the patient is called back.
        /// </summary>
        public string Telefono
        {
            get => _telefono;
            set
            {
                _telefono = value;
                OnPropertyChanged(nameof(Telefono));
            }
        }

        public string Direccion
        {
            get => _direccion;
            set
            {
                _direccion = value;
                OnPropertyChanged(nameof(Direccion));
            }
        }

        /// <summary>
        /// Countdown text of the position's validity.
        /// </summary>
        public string Timer
        {
            get => _timer;
            set
            {
                _timer = value;
                OnPropertyChanged(nameof(Timer));
            }
        }

        public PedirAmbulanciaViewModel()
        {
            OnSolicitarOnline = new Command<string>(SolicitarOnline);
            OnSolicitarTelefono = new Command(SolicitarTelefono);
            OnObtenerPosicionCommand = new Command(ObtenerPosicion);
        }

        /// <summary>
        /// Runs on every appearance: the phone is read again and a fresh position obtained.
        /// </summary>
        public void Initialize()
        {
            Telefono = PreferencesManager.Preferences.Telefono;
            ObtenerPosicion();
        }

        private async void ObtenerPosicion()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                EnableOnline = false;
                Timer = string.Empty;
                string direccion = null;
                if (await PermissionManager.CheckAndRequestPermission(Permiso.Location))
                {
                    direccion = await DependencyService.Get<IGeolocator>().GetAddressForPositionAsync();
                }

                if (string.IsNullOrWhiteSpace(direccion))
                {
                    Direccion = AppResources.PedirAmbulancia_SinPosicion;
                    return;
                }

                Direccion = direccion;
                EnableOnline = true;
                // One more than the validity, as the first tick shows the full count.
                _segundosRestantes = SEGUNDOS_VALIDEZ_POSICION + 1;
                if (!_timerActivo)
                {
                    _timerActivo = ContarAtras();
                    if (_timerActivo)
                        Device.StartTimer(TimeSpan.FromSeconds(1), ContarAtras);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al obtener la posición", ex);
                Direccion = AppResources.PedirAmbulancia_SinPosicion;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// One tick of the countdown; at zero, or when the page is left, the position expires.
        /// </summary>
        private bool ContarAtras()
        {
            _timerActivo = IsPageVisible && --_segundosRestantes > 0;
            if (_timerActivo)
            {
                Timer = string.Format(AppResources.PedirAmbulancia_PosicionValida, _segundosRestantes);
            }
            else
            {
                EnableOnline = false;
                Timer = AppResources.PedirAmbulancia_PosicionCaducada;
            }

            return _timerActivo;
        }

        /// <summary>
        /// "urgencia" asks for a vital emergency (type 0), "servicio" for a service (type 1). The
        /// request is kept in the preferences and its state page opens in place of this one.
        /// </summary>
        private async void SolicitarOnline(string tipo)
        {
            if (!EnableOnline || IsBusy)
                return;

            try
            {
                IsBusy = true;
                var direccion = Direccion;
                // The position service gives the address only, so the coordinates go empty.
                var respuesta = await _appManager.ServiceManager.SolicitarAmbulancia(tipo == "urgencia" ? 0 : 1, direccion, null, null, null);
                if (respuesta?.Ok == true && respuesta.PeticionAmbulancia != null)
                {
                    if (string.IsNullOrWhiteSpace(respuesta.PeticionAmbulancia.Direccion))
                        respuesta.PeticionAmbulancia.Direccion = direccion;
                    PreferencesManager.PeticionAmbulancia = respuesta.PeticionAmbulancia;
                    await PreferencesManager.SavePreference(TipoPreferencia.PeticionAmbulancia);
                    await _appManager.Navigator.GoToPage(Pagina.PedirAmbulanciaEstado, false, true);
                }
                else
                {
                    await UIManager.DisplayAlert(string.IsNullOrWhiteSpace(respuesta?.MensajeRespuesta) ? AppResources.ErrorPeticion : respuesta.MensajeRespuesta);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al solicitar la ambulancia", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void SolicitarTelefono()
        {
            try
            {
                // The centres page shows the emergency phones.
                Extras.Contacto_Emergencias = true;
                await _appManager.Navigator.GoToPage(Pagina.ListaCentrosTelefonos);
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al abrir los teléfonos de los centros", ex);
            }
        }
    }
}
