/*
 * Loads an appointment handed over through Extras.CitaEdicion and lets the patient edit or cancel
 * it. Inicializa asks the web service for the appointment's center payers and specialties, and
 * turns on PermiteModificar only when both the appointment's payer and its specialty appear in
 * those lists. Editing packs the appointment's data into Extras.CitaParametrosPreseleccionados,
 * marked as an edit, and opens the parameters page. Cancelling asks for confirmation, calls the
 * cancellation service, removes the matching device calendar event and returns home. The
 * constructor must run before Inicializa, because Inicializa reads Cita.
 */
using AppPacientes.Debug;
using AppPacientes.Helpers;
using AppPacientes.Locale;
using AppPacientes.Models.Enums;
using AppPacientes.WebServices;
using DataContracts;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppPacientes.Views
{
    public class EdicionCitaViewModel : BaseViewModel
    {
        private CitaDto _cita;
        /// <summary>
        /// Starts false, so modification stays off until Inicializa has confirmed both the payer
        /// and the specialty.
        /// </summary>
        private bool permiteModificar = false;

        public CitaDto Cita
        {
            get => _cita;
            set { _cita = value; OnPropertyChanged(nameof(Cita)); }
        }

        public bool PermiteModificar
        {
            get => this.permiteModificar;
            set { this.permiteModificar = value; this.OnPropertyChanged(nameof(this.PermiteModificar)); }
        }

        public ICommand OnEditarCita { get; private set; }
        public ICommand OnAnularCita { get; private set; }

        public EdicionCitaViewModel()
        {
            // The commands are created before the copy is attempted, so they exist even if loading
            // the appointment fails.
            this.OnEditarCita = new Command(this.EditarCita);
            this.OnAnularCita = new Command(this.AnularCita);
            try
            {
                // The JSON round trip gives Cita a new object rather than the shared one.
                // Extras.CitaEdicion is cleared only after the copy succeeds. On failure Cita
                // stays null, and Inicializa's catch then leaves modification disabled.
                string json = JsonParser.Serialize(Extras.CitaEdicion);
                this.Cita = JsonParser.Deserialize<CitaDto>(json);
                Extras.CitaEdicion = null;
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepcion al inicializar {Helper.GetCurrentMethod()}", ex);
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it. The outcome shows up only through
        /// PermiteModificar and IsBusy, which are set on the main thread.
        /// </summary>
        public async void Inicializa()
        {
            Device.BeginInvokeOnMainThread(() => { this.IsBusy = true; });

            // Only the innermost branch sets this true. A null or failed response, a missing payer
            // or a missing specialty all leave it false.
            bool modificar = false;
            try
            {
                // CentroId comes from the appointment and CentroConexionId from the patient; both
                // must have values or .Value throws and modification stays disabled.
                CentroDto centroCita = new CentroDto {
                    CentroId = this.Cita.CentroCitaId.Value,
                    CentroConexionId = this.Cita.Paciente.CentroId.Value
                };

                RespuestaAppDto respuesta = await WSCitas.ObtenerPagadores(centroCita, Cita.Paciente);

                if (respuesta != null && respuesta.Ok)
                {
                    var pagadores = JsonParser.Deserialize<System.Collections.Generic.List<PagadorDto>>(respuesta.DatosRespuesta);
                    // Matches on PagadorId. If Cita.Pagador is null this throws, and the catch
                    // below treats that as not modifiable.
                    var pagador = pagadores?.FirstOrDefault(p => p.PagadorId == this.Cita.Pagador.PagadorId);
                    if (pagador != null)
                    {
                        // Specialties are requested only after the payer is found, so the two
                        // service calls run one after the other.
                        respuesta = await WSCitas.ObtenerEspecialidadesCita(centroCita);
                        if (respuesta != null && respuesta.Ok)
                        {
                            var especialidades = JsonParser.Deserialize<System.Collections.Generic.List<EspecialidadDto>>(respuesta.DatosRespuesta);
                            var especialidad = especialidades?.FirstOrDefault(e => e.EspecialidadId == this.Cita.EspecialidadId);
                            if (especialidad != null)
                            {
                                modificar = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The finally block then publishes this false value together with clearing IsBusy.
                modificar = false;
                Logger.LogFatal($"Excepción al comprobar los pagadores y/o especialidades del paciente {this.Cita?.Paciente?.PacienteId} en el centro {this.Cita?.CentroCitaId}", ex);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => 
                {
                    this.PermiteModificar = modificar;
                    this.IsBusy = false;
                });
            }
        }

        /// <summary>
        /// The .Value reads on CentroCitaId, EspecialidadId and FechaHora require those values to
        /// be set. This method has no exception handler of its own.
        /// </summary>
        private async void EditarCita()
        {
            Extras.CitaParametrosPreseleccionados = JsonParser.Serialize(
                new CitaParametrosDto
                {
                    Paciente = this.Cita.Paciente,
                    CitaId = this.Cita.CitaId,
                    Centro = new CentroDto
                    {
                        CentroId = this.Cita.CentroCitaId.Value,
                        NomCentro = this.Cita.NomCentro
                    },
                    Pagador = this.Cita.Pagador,
                    Especialidad = new EspecialidadDto
                    {
                        EspecialidadId = this.Cita.EspecialidadId.Value,
                        NomEspecialidad = this.Cita.NomEspecialidad
                    },
                    Recurso = new RecursoDto
                    {
                        NomRecurso = this.Cita.NomMedico
                    },
                    HuecoCita = new HuecoCitaDto
                    {
                        Fecha = this.Cita.FechaHora.Value
                    },
                    EsEdicionCita = true
                }
            );

            // Navigation happens after the parameters are stored, so the target page can read
            // them.
            await _appManager.Navigator.GoToPage(Pagina.CitasParametros);
        }

        private async void AnularCita()
        {
            try
            {
                // The confirmation text lists specialty, date as day/month/year with 24-hour time,
                // center and doctor, one per line. A null FechaHora throws here and is logged by
                // the outer catch.
                var cancelarCita = await UIManager.DisplayConfirmacion(this.Cita.NomEspecialidad + "\n" +
                                                                       this.Cita.FechaHora.Value.ToString("dd/MM/yyyy HH:mm") + "\n" +
                                                                       this.Cita.NomCentro + "\n" +
                                                                       this.Cita.NomMedico,
                                                                       AppResources.CitasMisCitas_PreguntaEliminarCita).ConfigureAwait(true);

                if (cancelarCita)
                {
                    this.IsBusy = true;

                    RespuestaAppDto respuesta = await WSCitas.AnularCita(Cita);

                    // The server's message is shown whenever there is one, before success is
                    // checked, so failures can also explain themselves.
                    if (!string.IsNullOrWhiteSpace(respuesta?.MensajeUsuario))
                    {
                        await UIManager.DisplayAlert(respuesta.MensajeUsuario, "", "Ok", "").ConfigureAwait(true);
                    }

                    if (respuesta != null && respuesta.Ok)
                    {

                        // Calendar removal has its own try, so a calendar error is only logged at
                        // debug level and the app still goes home. The event is found by time and
                        // by specialty name, or by the generic appointment text when the name is
                        // null.
                        try
                        {
                            if (this.Cita.FechaHora != null)
                                await _appManager.Calendar.DeleteEvent(this.Cita.FechaHora.Value, this.Cita.NomEspecialidad ?? AppResources.Cita);
                        }
                        catch (Exception eCalendar)
                        {
                            Logger.LogDebug($"Excepción al anular la cita del calendario del dispositivo. FechaHora: {this.Cita.FechaHora}", eCalendar);
                        }

                        await Navigator.GoHome();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepción al anular la cita: {this.Cita?.CitaId}", ex);
            }
            finally
            {
                // Clears IsBusy on every path, including a declined confirmation and any
                // exception.
                this.IsBusy = false;
            }
        }
    }
}
