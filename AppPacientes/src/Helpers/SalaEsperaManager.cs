/*
 * Keeps the patient waiting room in memory as SalaEspera, restores it from stored preferences and
 * updates it from push notification data. Initialize must run first, because the other methods use
 * SalaEspera without a null check and rely on their try blocks if it is missing. Each change
 * builds a list from CitasEnEspera, edits it and assigns the array back to ListaCitasEspera. It
 * then usually persists the room through PreferencesManager and sends Mensaje.Turno so listeners
 * refresh. ParseTurno turns one turn notification into a created, updated or removed appointment
 * and decides whether its alert shows, while RefreshSalaDeEspera prunes stale entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using DataContracts;
using AppPacientes.Debug;
using Newtonsoft.Json;
using AppPacientes.Models.Enums;

namespace AppPacientes.Helpers
{
    public static class SalaEsperaManager
    {
        #region Propiedades

        public static SalaEsperaDto SalaEspera { get; set; }
        /// <summary>
        /// Returns a new list on every read, empty when the room or its array is null. Adding or
        /// removing items here does not change SalaEspera until the result is written back to
        /// ListaCitasEspera.
        /// </summary>
        public static List<CitaEsperaDto> CitasEnEspera => SalaEspera?.ListaCitasEspera?.ToList() ?? new List<CitaEsperaDto>();
        private static AppManager _appManager => AppManager.Instance;

        #endregion

        #region Métodos

        public static void Initialize()
        {
            try
            {
                // The stored text is tried first as a bare array of appointments and then as a
                // whole SalaEsperaDto.
                var salaEspera = PreferencesManager.GetSalaEspera();

                if (salaEspera != null)
                {
                    try
                    {
                        // If the text parses as a bare array, it is wrapped in a new SalaEsperaDto
                        // and re-serialized, so the Deserialize call after this block reads the
                        // wrapped shape. If it does not parse, the exception is swallowed and the
                        // original text is parsed as it is.
                        var citasEspera = JsonConvert.DeserializeObject<CitaEsperaDto[]>(salaEspera);

                        if (citasEspera != null)
                        {
                            SalaEspera = new SalaEsperaDto
                            {
                                ListaCitasEspera = citasEspera
                            };
                            salaEspera = JsonParser.Serialize(SalaEspera);
                        }
                    }
                    catch
                    {
                        //Excepción silenciada.
                    }

                    SalaEspera = JsonParser.Deserialize<SalaEsperaDto>(salaEspera);
                }
            }
            catch (Exception e)
            {
                Logger.LogFatal($"{nameof(SalaEsperaManager)}->{nameof(Initialize)}(): Excepcion al parsear los datos encontrados en el telefono", e);
            }

            // Whether nothing was stored or parsing failed, the room is never left null after
            // Initialize.
            if (SalaEspera == null)
            { 
                SalaEspera = new SalaEsperaDto();
            }
        }

        /// <summary>
        /// Drops every appointment of the given patient and persists the room. Any failure,
        /// including a missing SalaEspera, is swallowed, so callers cannot tell whether the save
        /// happened.
        /// </summary>
        public static async Task LimpiarCitasPaciente(int pacienteId)
        {
            try
            {
                var listaCitas = CitasEnEspera.ToList();
                listaCitas.RemoveAll(c => c.PacienteId == pacienteId);
                SalaEspera.ListaCitasEspera = listaCitas.ToArray();

                await PreferencesManager.SavePreference(TipoPreferencia.SalaEspera).ConfigureAwait(false);
            }
            catch
            {
                //Excepción silenciada.
            }
        }

        /// <summary>
        /// Mutates and returns the same notification, recording why processing stopped and hiding
        /// the alert.
        /// </summary>
        private static NotificacionPushDto SetErrorNotificacion(NotificacionPushDto notificacion, string mensajeError)
        {
            notificacion.MensajeProcesadaDispositivo = mensajeError;
            notificacion.MostrarNotificacion = false;

            return notificacion;
        }

        /// <summary>
        /// Returns the same notification object with MostrarNotificacion and
        /// MensajeProcesadaDispositivo set by the outcome. Updating and saving the waiting room
        /// happens as a side effect.
        /// </summary>
        public static async Task<NotificacionPushDto> ParseTurno(NotificacionPushDto notificacion,
                                                                  IDictionary<string, string> data)
        {
            string mensajeError = null;

            try
            {
                // Hidden by default, so every early return, and the case of a missing paciente_id,
                // leaves the alert hidden.
                notificacion.MostrarNotificacion = false;
                var ahora = DateTime.Now;

                var datosNotificacion = string.Empty;

                try
                {
                    // Used only in error messages; string.Join renders each dictionary entry as
                    // "[key, value]".
                    datosNotificacion = string.Join(";", data);
                }
                catch
                {
                    //Excepción silenciada.
                }

                // The parsed expiry is nullable. When fecha_caducidad is absent or unreadable, the
                // lifted comparison below is false for null, so processing continues and a default
                // expiry is applied further down.
                var caducidadCita = Helper.StringToDateTime(ResourceHelper.GetValueFromKey(data, "fecha_caducidad"), "yyyy-MM-dd HH:mm:ss.fff");

                if (caducidadCita < ahora)
                {
                    mensajeError = $"La notificación ha caducado. Fecha caducidad: {caducidadCita}, Fecha actual: {ahora}";
                    return SetErrorNotificacion(notificacion, mensajeError);
                }

                var pacienteIdString = ResourceHelper.GetValueFromKey(data, "paciente_id");
                // A blank or missing paciente_id skips all processing and reaches the final return
                // with the alert hidden and no message.
                if (!string.IsNullOrWhiteSpace(pacienteIdString))
                {
                    var pacienteId = Helper.StringToInt32(pacienteIdString);

                    if (pacienteId == null)
                    {
                        mensajeError = "Error al parsear el mensaje de Sala de Espera: El id del paciente es incorrecto: " + datosNotificacion;
                        Logger.LogDebug(mensajeError);
                        return SetErrorNotificacion(notificacion, mensajeError);
                    }

                    var usuarioPaciente = GestorUsuarios.FindUsuario(pacienteId.Value);

                    // The patient is not registered on this device, so its local appointments are
                    // cleared and the server link is removed before the notification is rejected.
                    if (usuarioPaciente == null)
                    {
                        await LimpiarCitasPaciente(pacienteId.Value).ConfigureAwait(false);
                        // El paciente no se encuentra en este dispositivo, desvinculamos también del servidor.
                        await _appManager.ServiceManager.DesvincularDispositivoPaciente(pacienteId.Value).ConfigureAwait(false);
                        mensajeError = $"El paciente {pacienteId.Value} no se encuentra en este dispositivo.";
                        return SetErrorNotificacion(notificacion, mensajeError);
                    }

                    var episodioId = ResourceHelper.GetValueFromKey(data, "episodio_id");

                    if (string.IsNullOrWhiteSpace(episodioId))
                    {
                        mensajeError = "Error al parsear el mensaje de Sala de Espera: El episodio_id no se puede encontrar o es incorrecto: " +
                                       datosNotificacion;
                        Logger.LogDebug(mensajeError);
                        return SetErrorNotificacion(notificacion, mensajeError);
                    }

                    var refCita = ResourceHelper.GetValueFromKey(data, "ref_cita");

                    // Appointments are keyed by episodio_id. A known episode is updated, and an
                    // unknown one is appended to the stored array before its fields are filled.
                    var citaEspera = CitasEnEspera.FirstOrDefault(x => x.EpisodioId == episodioId);

                    if (citaEspera == null)
                    {
                        citaEspera = new CitaEsperaDto();
                        var listaCitas = CitasEnEspera.ToList();
                        listaCitas.Add(citaEspera);
                        SalaEspera.ListaCitasEspera = listaCitas.ToArray();
                    }

                    citaEspera.PacienteId = pacienteId;
                    citaEspera.PacienteNombre = usuarioPaciente.NombreApellidos;
                    citaEspera.RefCita = refCita;
                    citaEspera.EpisodioId = episodioId;
                    // Only a value that parses to true activates the appointment; a missing or
                    // unreadable activo counts as false.
                    citaEspera.Activo = Helper.StringToBool(ResourceHelper.GetValueFromKey(data, "activo")) == true;

                    // An inactive turn ends the wait. The episode is removed and persisted,
                    // listeners refresh, and no alert is shown.
                    if (!citaEspera.Activo)
                    {
                        await RemoveCitaEspera(episodioId);
                        _appManager.MessagingService.Send(Mensaje.Turno);
                        mensajeError = "Activo es false. Fin de la cita en espera.";
                        return SetErrorNotificacion(notificacion, mensajeError);
                    }

                    citaEspera.FechaCita = ResourceHelper.GetValueFromKey(data, "fecha_cita");
                    // With no readable expiry, the appointment lives 60 minutes from now; one
                    // processed at 10:15 without fecha_caducidad expires at 11:15.
                    citaEspera.FechaCaducidad = caducidadCita ?? DateTime.Now.AddMinutes(60);

                    // An appointment already past its expiry is dropped without reading its
                    // display fields. The room is still saved and listeners are still notified
                    // below.
                    if (citaEspera.FechaCaducidad < DateTime.Now)
                    {
                        EliminarCitaEspera(citaEspera);
                    }
                    else
                    {
                        citaEspera.Especialista = ResourceHelper.GetValueFromKey(data, "especialista");
                        citaEspera.Especialidad = ResourceHelper.GetValueFromKey(data, "especialidad");
                        citaEspera.Consulta = ResourceHelper.GetValueFromKey(data, "consulta");
                        citaEspera.MensajeTurno = ResourceHelper.GetValueFromKey(data, "mensaje");
                    }

                    await PreferencesManager.SavePreference(TipoPreferencia.Usuarios).ConfigureAwait(false);

                    // Records the latest turn reference even when the appointment was just
                    // dropped.
                    SalaEspera.UltimoTurnoRecibido = citaEspera.RefCita;
                    await PreferencesManager.SavePreference(TipoPreferencia.SalaEspera).ConfigureAwait(false);

                    _appManager.MessagingService.Send(Mensaje.Turno);

                    // Silenced turns are matched by ref_cita. They are still stored and broadcast,
                    // but the alert stays hidden and the reason is recorded.
                    var sinAlertas = PreferencesManager.Preferences.CitasSinAlertas.Any(c => c == refCita);

                    if (sinAlertas)
                    {
                        mensajeError = "Notificación procesada pero no se mostrará alerta: El usuario ha deshabilitado las alertas para esta cita. ";
                        notificacion.MensajeProcesadaDispositivo = mensajeError;
                    }

                    notificacion.MostrarNotificacion = !sinAlertas;

                    return notificacion;
                }
            }
            catch (Exception e)
            {
                // Any exception ends processing with the alert hidden. The log tries to include
                // the serialized notification and data, and falls back to a note if serializing
                // them fails.
                mensajeError = "Excepcion al parsear datos de mensaje push de sala de espera. Datos de la notificación: ";
                
                try
                {
                    mensajeError = mensajeError + $" DTO: " + JsonParser.Serialize(notificacion) + ".";
                    mensajeError = mensajeError + " Data: " + JsonParser.Serialize(data);
                }
                catch 
                {
                    mensajeError += " (No se pudieron recopilar los datos de la notificación)";
                }

                Logger.LogFatal(mensajeError, e);
                mensajeError = mensajeError + ": " + e.Message;
                return SetErrorNotificacion(notificacion, mensajeError);
            }

            return notificacion;
        }
        

        /// <summary>
        /// Removes every appointment with this episode id, prunes silenced references and persists
        /// the room; failures are swallowed.
        /// </summary>
        private static async Task RemoveCitaEspera(string episodioId)
        {
            try
            {
                var listaCitas = CitasEnEspera.ToList();
                listaCitas.RemoveAll(x => x.EpisodioId == episodioId);
                SalaEspera.ListaCitasEspera = listaCitas.ToArray();

                // Keeps the silenced-alert list to appointments still present, by ref_cita as
                // ParseTurno checks it.
                var listaCitasPorRef = CitasEnEspera.Select(c => c.RefCita);
                PreferencesManager.Preferences.CitasSinAlertas.RemoveAll(c => !listaCitasPorRef.Contains(c));

                await PreferencesManager.SavePreference(TipoPreferencia.SalaEspera).ConfigureAwait(false);
            }
            catch
            { 
                //Excepción silenciada.
            }
        }

        /// <summary>
        /// Collects on the calling thread the entries that are inactive, expired or whose patient
        /// is no longer in GestorUsuarios.Usuarios. It then removes them, saves and notifies on the
        /// main thread, and the returned task does not wait for that queued work.
        /// </summary>
        public static async Task RefreshSalaDeEspera()
        {
            try
            {
                var caducadas = new List<CitaEsperaDto>();

                foreach (var citaEspera in CitasEnEspera)
                {
                    var pacienteValido = GestorUsuarios.Usuarios.Any(u => u.PacienteId == citaEspera.PacienteId);

                    if (!citaEspera.Activo || citaEspera.FechaCaducidad < DateTime.Now || !pacienteValido)
                    {
                        caducadas.Add(citaEspera);

                        continue;
                    }
                }

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Re-reads the list when the queued work runs, so entries added after the
                        // scan are kept and only the collected ones are removed.
                        var citas = CitasEnEspera.ToList();

                        foreach (var cita in caducadas)
                        {
                            citas.Remove(cita);
                        }

                        SalaEspera.ListaCitasEspera = citas.ToArray();

                        await PreferencesManager.SavePreference(TipoPreferencia.SalaEspera).ConfigureAwait(false);
                        _appManager.MessagingService.Send(Mensaje.Turno);
                    }
                    catch(Exception e)
                    {
                        Logger.LogFatal("Excepcion al actualizar la vista de la sala de espera", e);
                    }
                });
            }
            catch(Exception e)
            {
                Logger.LogFatal("Excepcion al actualizar los datos de sala de espera", e);
            }
        }

        /// <summary>
        /// Changes the room in memory only; ParseTurno persists it right after calling this.
        /// </summary>
        private static void EliminarCitaEspera(CitaEsperaDto cita)
        {
            var citas = CitasEnEspera.ToList();
            citas.Remove(cita);
            SalaEspera.ListaCitasEspera = citas.ToArray();
        }

        #endregion
    }
}
