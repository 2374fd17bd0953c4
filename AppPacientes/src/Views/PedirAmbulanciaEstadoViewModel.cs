/*
 * Shows the status of the patient's stored ambulance request and polls the service for updates
 * while the page is visible. Initialize loads the request from PreferencesManager and starts a
 * 10-second timer that calls GetEstadoPeticion. Each tick fetches the status on a background task,
 * then updates the bindable properties on the main thread. Once the request reaches a closed
 * state, it is cleared from preferences and the app navigates to a fresh request page. The two
 * commands navigate either to a new request or to the phone list of centres.
 */
using AppPacientes.Helpers;
using AppPacientes.Models.Enums;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class PedirAmbulanciaEstadoViewModel : BaseViewModel
    {
        private bool _isPeticionActualizando;
        private string _tipoPeticion;
        private string _posicion;
        private string _estadoPeticion;
        private PeticionAmbulancia _peticionAmbulanciaEstado;
        /// <summary>
        /// This property raises no change notification; the polling timer reads it on every tick
        /// and stops once it is false.
        /// </summary>
        public bool IsPageVisible { get; set; }
        public bool IsPeticionActualizando
        {
            get { return _isPeticionActualizando; }
            set
            {
                _isPeticionActualizando = value;
                OnPropertyChanged(nameof(IsPeticionActualizando));
            }
        }

        public string TipoPeticion
        {
            get { return _tipoPeticion; }
            set
            {
                _tipoPeticion = value;
                OnPropertyChanged(nameof(TipoPeticion));
            }
        }

        public string Posicion
        {
            get { return _posicion; }
            set
            {
                _posicion = value;
                OnPropertyChanged(nameof(Posicion));
            }
        }

        public string EstadoPeticion
        {
            get { return _estadoPeticion; }
            set
            {
                _estadoPeticion = value;
                OnPropertyChanged(nameof(EstadoPeticion));
            }
        }
        public PeticionAmbulancia PeticionAmbulanciaEstado
        {
            get { return _peticionAmbulanciaEstado; }
            set
            {
                _peticionAmbulanciaEstado = value;
                OnPropertyChanged(nameof(PeticionAmbulanciaEstado));
            }
        }

        public ICommand OnPedirAmbulancia { get; private set; }
        public ICommand OnSolicitarTelefono { get; private set; }

        public PedirAmbulanciaEstadoViewModel()
        {
            OnPedirAmbulancia = new Command(SolicitarNuevaAmbulancia);
            OnSolicitarTelefono = new Command(SolicitarAmbulanciaTelefono);
        }

        public void Initialize()
        {
            IsPeticionActualizando = true;
            // Back from the centres list, whose navigation left the buttons hidden.
            IsBusy = false;
            PeticionAmbulanciaEstado = PreferencesManager.PeticionAmbulancia;
            // Device.StartTimer repeats while the callback returns true, so the first poll comes
            // after 10 seconds, not immediately.
            Device.StartTimer(new TimeSpan(0, 0, 10), GetEstadoPeticion);
        }

        private bool GetEstadoPeticion()
        {
            // Returning false cancels the timer, so polling only restarts after another Initialize
            // call.
            if (!IsPageVisible)
                return false;

            var infoPeticion = PreferencesManager.PeticionAmbulancia;

            // The task is not awaited and the tick returns true at once, so a slow call can still
            // be running when the next tick fires.
            _ = Task.Run(async () =>
            {
                var respuesta = await _appManager.ServiceManager.GetAndUpdateEstadoPeticionAmbulancia(infoPeticion.PeticionId, infoPeticion.CentroId)
                        .ConfigureAwait(false);

                // Bindable properties and navigation are updated on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (respuesta.Ok)
                    {
                        // The request is reread from preferences rather than taken from respuesta,
                        // so the page shows whatever the service call stored.
                        PeticionAmbulanciaEstado = PreferencesManager.PeticionAmbulancia;
                        // A state id equal to or above Cerrada counts as finished.
                        if (PeticionAmbulanciaEstado.EstadoPeticionAmbulanciaId >= (int)Models.Enums.PeticionAmbulanciaEstado.Cerrada)
                        {
                            IsPeticionActualizando = true;
                            // The request is cleared and saved before navigating, so a later
                            // Initialize loads null instead of the finished request.
                            PreferencesManager.PeticionAmbulancia = null;
                            await PreferencesManager.SavePreference(TipoPreferencia.PeticionAmbulancia,
                                    nameof(GetEstadoPeticion));

                            SolicitarNuevaAmbulancia();
                        }
                    }

                    // This runs even when the call fails, so a failed poll still clears the
                    // updating flag.
                    IsPeticionActualizando = false;
                });
            });

            return true;
        }

        private void SolicitarNuevaAmbulancia()
        {
            // IsBusy stays true until Initialize resets it when this page is shown again.
            IsBusy = true;
            _appManager.Navigator.GoToPageWithDelay(Pagina.PedirAmbulancia, false, true);
        }
        private void SolicitarAmbulanciaTelefono()
        {
            IsBusy = true;
            Extras.Contacto_Emergencias = true;
            _appManager.Navigator.GoToPageWithDelay(Pagina.ListaCentrosTelefonos);
        }
    }
}
