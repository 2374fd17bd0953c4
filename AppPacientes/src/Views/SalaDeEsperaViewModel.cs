using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using DataContracts;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Waiting room: the checked-in appointments of the device's patients kept by
    /// SalaEsperaManager, as a list or as the detail of one, refreshed by every turn message.
    /// </summary>
    public class SalaDeEsperaViewModel : BaseViewModel
    {
        private List<CitaEsperaDto> _listaCitasEspera = new List<CitaEsperaDto>();
        private CitaEsperaDto _citaSeleccionada;
        private bool _isListaCitasVisible;

        public ICommand OnListaCitasVisibleCommand { get; private set; }
        public ICommand OnSelectedCitaEsperaCommand { get; private set; }

        public List<CitaEsperaDto> ListaCitasEspera
        {
            get => _listaCitasEspera;
            set
            {
                _listaCitasEspera = value;
                OnPropertyChanged(nameof(ListaCitasEspera));
                OnPropertyChanged(nameof(HayLlegada));
            }
        }

        /// <summary>
        /// The appointment shown in the detail; raised again on each refresh, as a turn message
        /// changes the same instance.
        /// </summary>
        public CitaEsperaDto CitaSeleccionada
        {
            get => _citaSeleccionada;
            set
            {
                _citaSeleccionada = value;
                OnPropertyChanged(nameof(CitaSeleccionada));
            }
        }

        public bool IsListaCitasVisible
        {
            get => _isListaCitasVisible;
            set
            {
                _isListaCitasVisible = value;
                OnPropertyChanged(nameof(IsListaCitasVisible));
                OnPropertyChanged(nameof(TextoBoton));
            }
        }

        public bool HayLlegada => ListaCitasEspera.Count > 0;

        public string TextoBoton => IsListaCitasVisible ? AppResources.SalaDeEspera_VerTurno : AppResources.SalaDeEspera_VerCitas;

        public string TextoInformativo => AppResources.SalaDeEspera_SinCitas;

        public SalaDeEsperaViewModel()
        {
            OnListaCitasVisibleCommand = new Command(() => IsListaCitasVisible = !IsListaCitasVisible);
            OnSelectedCitaEsperaCommand = new Command<CitaEsperaDto>(SeleccionarCita);
        }

        /// <summary>
        /// Shows the stored appointments, listens to turn messages and drops the expired, inactive
        /// or unknown-patient entries (which sends a turn message in turn).
        /// </summary>
        public async void Initialize()
        {
            _appManager.MessagingService.Unsubscribe(Mensaje.Turno);
            _appManager.MessagingService.Subscribe(Mensaje.Turno, sender => Device.BeginInvokeOnMainThread(Cargar));
            Cargar();
            await SalaEsperaManager.RefreshSalaDeEspera();
        }

        /// <summary>
        /// Stops listening and drops the shown data when the page is left.
        /// </summary>
        public void Clear()
        {
            _appManager.MessagingService.Unsubscribe(Mensaje.Turno);
            CitaSeleccionada = null;
            ListaCitasEspera = new List<CitaEsperaDto>();
        }

        /// <summary>
        /// The detail keeps the chosen appointment while it is there; otherwise it shows the last
        /// turn received, or the first appointment.
        /// </summary>
        private void Cargar()
        {
            var citas = SalaEsperaManager.CitasEnEspera;
            ListaCitasEspera = citas;
            CitaSeleccionada = citas.FirstOrDefault(c => c.EpisodioId == CitaSeleccionada?.EpisodioId)
                               ?? citas.FirstOrDefault(c => c.RefCita == SalaEsperaManager.SalaEspera?.UltimoTurnoRecibido)
                               ?? citas.FirstOrDefault();
        }

        private void SeleccionarCita(CitaEsperaDto cita)
        {
            // The list's selection command comes without a parameter: only a tapped card counts.
            if (cita == null)
                return;
            CitaSeleccionada = cita;
            IsListaCitasVisible = false;
        }
    }
}
