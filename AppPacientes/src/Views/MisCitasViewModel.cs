/*
 * Loads the appointments of GestorUsuarios.UsuarioLogado, sorted by date, and offers three actions
 * on each one: editing it through the EdicionCita page, sending a late notice for today's
 * appointment, and adding it to the phone's calendar. The shared IsBusy flag makes these actions
 * skip while a load or a late notice is in progress. The reload comes either from the
 * CitasMisCitasActualiza message or from the end of a late notice. Either way, CargaCitas rebuilds
 * ListaCitas from scratch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    /// <summary>
    /// Lista de citas del paciente logado (ObtenerCitasPaciente). Desde cada cita: modificarla o
    /// anularla (EdicionCita), avisar de que llegará tarde a la de hoy (SolicitarRetrasoCita) o
    /// añadir un recordatorio al calendario del teléfono. Se recarga al recibir CitasMisCitasActualiza.
    /// </summary>
    public class MisCitasViewModel : BaseViewModel
    {
        /// <summary>
        /// Minutos de retraso que se ofrecen al avisar.
        /// </summary>
        static readonly short[] MinutosRetraso = { 5, 10, 15, 20, 30 };

        ObservableCollection<CitaDto> _listaCitas = new ObservableCollection<CitaDto>();
        CitaDto _selectedCita;
        bool _isListaVisible;
        bool _isNoCitas;

        public ObservableCollection<CitaDto> ListaCitas
        {
            get { return _listaCitas; }
            set { _listaCitas = value; OnPropertyChanged(nameof(ListaCitas)); }
        }

        public CitaDto SelectedCita
        {
            get { return _selectedCita; }
            set { _selectedCita = value; OnPropertyChanged(nameof(SelectedCita)); }
        }

        /// <summary>
        /// CargaCitas sets this, and IsNoCitas is set to its opposite, so after each load exactly
        /// one of the list and the empty message is shown.
        /// </summary>
        public bool IsListaVisible
        {
            get { return _isListaVisible; }
            set { _isListaVisible = value; OnPropertyChanged(nameof(IsListaVisible)); }
        }

        public bool IsNoCitas
        {
            get { return _isNoCitas; }
            set { _isNoCitas = value; OnPropertyChanged(nameof(IsNoCitas)); }
        }

        public ICommand OnCargarParametrosCitas { get; private set; }
        public ICommand OnEditarCita { get; private set; }
        public ICommand OnRetrasoCita { get; private set; }
        public ICommand OnRecordarCita { get; private set; }

        public MisCitasViewModel()
        {
            // Only navigates to the parameters page; this view model does no loading for it.
            OnCargarParametrosCitas = new Command(async () => await _appManager.Navigator.GoToPage(Pagina.CitasParametros));
            OnEditarCita = new Command<CitaDto>(EditarCita);
            OnRetrasoCita = new Command<CitaDto>(RetrasoCita);
            OnRecordarCita = new Command<CitaDto>(RecordarCita);

            // Una sola suscripción (la de la última lista creada); solo recarga si la lista está a la vista.
            _appManager.MessagingService.Unsubscribe(Mensaje.CitasMisCitasActualiza);
            // The handler ignores the sender and runs CargaCitas on the main thread, since the
            // load updates bound properties.
            _appManager.MessagingService.Subscribe(Mensaje.CitasMisCitasActualiza, (sender) =>
            {
                if (Navigator.GetCurrentPageType() == Pagina.CitasMisCitas)
                {
                    Device.BeginInvokeOnMainThread(CargaCitas);
                }
            });
        }

        /// <summary>
        /// Pide las citas del paciente logado y las ordena por fecha.
        /// </summary>
        public async void CargaCitas()
        {
            // A call made while any action holds IsBusy returns without reloading; the request is
            // not queued.
            if (IsBusy) return;

            IsBusy = true;
            var citas = new List<CitaDto>();
            try
            {
                var respuesta = await WSCitas.ObtenerCitasPaciente(GestorUsuarios.UsuarioLogado);
                if (respuesta != null && respuesta.Ok)
                {
                    // A null result from the parser keeps the empty list, so the list is cleared
                    // rather than left as null.
                    citas = JsonParser.Deserialize<List<CitaDto>>(respuesta.DatosRespuesta) ?? citas;
                }
                else
                {
                    // The server's user message is shown when there is one; otherwise a generic
                    // loading error is shown.
                    await UIManager.DisplayAlert(string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario) ? AppResources.ErrorCargandoDatos : respuesta.MensajeUsuario);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Excepción al cargar las citas del paciente", ex);
            }

            // This runs after a failed answer or an exception as well, so the old list is replaced
            // by an empty one and the empty state shows.
            ListaCitas = new ObservableCollection<CitaDto>(citas.OrderBy(c => c.FechaHora));
            IsListaVisible = ListaCitas.Any();
            IsNoCitas = !IsListaVisible;
            IsBusy = false;
        }

        private async void EditarCita(CitaDto cita)
        {
            // The appointment is handed over in Extras.CitaEdicion before the navigation.
            if (cita == null || IsBusy) return;

            Extras.CitaEdicion = cita;
            await _appManager.Navigator.GoToPage(Pagina.EdicionCita);
        }

        /// <summary>
        /// Solo para las citas de hoy que lo permiten: pregunta los minutos, los envía y recarga la
        /// lista para que la tarjeta muestre el retraso.
        /// </summary>
        private async void RetrasoCita(CitaDto cita)
        {
            // PermitirRetraso is nullable; null counts as not allowed.
            if (cita == null || IsBusy || !cita.EsFechaHoy || cita.PermitirRetraso != true) return;

            try
            {
                // The options come from the MinutosRetraso array, so the chosen text's index maps
                // back to it. For example, the third option gives 15 minutes. A cancel or any
                // other answer gives -1, and nothing is sent.
                var opciones = MinutosRetraso.Select(m => string.Format(AppResources.CitasMisCitas_MinutosRetraso, m)).ToArray();
                var eleccion = await UIManager.DisplayActionSheet(AppResources.CitasMisCitas_PreguntaRetraso, true, opciones);
                int indice = Array.IndexOf(opciones, eleccion);
                if (indice < 0) return;

                IsBusy = true;
                // The delay is written on the listed object itself before sending; the reload at
                // the end replaces that object with the server's data.
                cita.Retraso = MinutosRetraso[indice];
                var respuesta = await WSCitas.SolicitarRetrasoCita(cita);
                IsBusy = false;

                var mensaje = respuesta?.MensajeUsuario;
                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // Without a server message, the text depends only on Ok: a confirmation when
                    // it is set, a generic error when it is not or the answer is null.
                    mensaje = respuesta != null && respuesta.Ok ? AppResources.CitasMisCitas_RetrasoEnviado : AppResources.ErrorPeticion;
                }
                await UIManager.DisplayAlert(mensaje);
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepción al avisar del retraso de la cita {cita.CitaId}", ex);
            }
            // This is reached after a send or an exception, but not after a cancel, which returned
            // early. IsBusy is cleared first so that CargaCitas is not stopped by its own guard.
            IsBusy = false;
            CargaCitas();
        }

        /// <summary>
        /// Añade la cita al calendario del teléfono (con aviso una hora antes), tras confirmarlo.
        /// </summary>
        private async void RecordarCita(CitaDto cita)
        {
            // Appointments without a date and time are not offered to the calendar.
            if (cita?.FechaHora == null) return;

            try
            {
                if (!await UIManager.DisplayConfirmacion(AppResources.Recordatorio_Confirmacion)) return;

                // The description joins the non-empty specialty, doctor and centre names with line
                // breaks; with no doctor, for example, it has two lines.
                var descripcion = string.Join("\n", new[] { cita.NomEspecialidad, cita.NomMedico, cita.NomCentro }.Where(t => !string.IsNullOrWhiteSpace(t)));
                // The title falls back to AppResources.Cita when there is no specialty. The
                // confirmation below is shown only when CrearEvento returns true.
                if (await _appManager.Calendar.CrearEvento(cita.NomEspecialidad ?? AppResources.Cita, descripcion, cita.FechaHora.Value, 60, 60, cita.NomCentro))
                {
                    await UIManager.DisplayAlert(AppResources.Calendar_ConfirmacionEvento);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError($"Excepción al añadir la cita {cita.CitaId} al calendario", ex);
            }
        }
    }
}
