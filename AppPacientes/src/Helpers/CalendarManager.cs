using AppPacientes.Debug;
using AppPacientes.Models.Enums;
using AppPacientes.Resources.Constantes;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Keeps appointment events in one named device calendar. The calendars field is set only
    /// inside GetCalendar, so every method that uses it calls GetCalendar first.
    /// </summary>
    public class CalendarManager
    {
        ICalendars calendars;

        // Devuelve true si los permisos ya estaban concedidos o se han concedido al solicitarlos
        private async Task<bool> ComprobarPermisosCalendario()
        {
            // Starts false so that an exception while checking or requesting reads as "no
            // permission".
            bool tienePermisos = false;

            try
            {
                //Comprobar si tengo permiso para escribir en el calendario
                tienePermisos = await PermissionManager.CheckPermission(Permiso.Calendar).ConfigureAwait(true);
                //Si no tengo permiso, solicitar
                if (!tienePermisos)
                {
                    // Asked only when the check fails, so a user who already granted access sees
                    // no prompt.
                    tienePermisos = await PermissionManager.RequestPermission(Permiso.Calendar).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal("Hubo un error al obtener los permisos de Calendario: ", ex);
            }
            return tienePermisos;
        }


        /// <summary>
        /// Returns the first calendar whose name matches exactly (case-sensitive) and creates it
        /// when none does, so repeated calls reuse one calendar rather than adding duplicates.
        /// </summary>
        private async Task<Plugin.Calendars.Abstractions.Calendar> GetCalendar(string calendario)
        {
            // Get calendar manager
            calendars = CrossCalendars.Current;

            if (calendars == null)
            {
                Logger.LogDebug("ERROR: No es posible conectar con la app de calendario de este dispositivo");
            }

            // Listing calendars
            var allCalendars = await calendars.GetCalendarsAsync().ConfigureAwait(false);

            Plugin.Calendars.Abstractions.Calendar calendar = null;

            for (int i = 0; i < allCalendars.Count; i++)
            {
                if (allCalendars[i].Name == calendario)
                {
                    calendar = allCalendars[i];
                    break;
                }
            }

            if (calendar == null)
            {
                // Using add or update creating a new calendar
                calendar = new Plugin.Calendars.Abstractions.Calendar { Name = calendario };

                // The new calendar is saved before it is returned, so the caller can add events to
                // it straight away.
                await calendars.AddOrUpdateCalendarAsync(calendar).ConfigureAwait(false);
            }
            return calendar;
        }

        // Se informa el resultado a quien lo llame (isOk) para que la acción a realizar si no se ha persistido sea la que corresponda
        public async Task<bool> CrearEvento(string titulo, string descripcion, DateTime horaInicio, int recordar = 60, int duracion = 60, string lugar = "")
        {
            bool eventoCreado = false;

            try
            {
                // The context is kept here so the alert below runs on the calling context.
                if (!await ComprobarPermisosCalendario().ConfigureAwait(true))
                {
                    await UIManager.DisplayAlert(Locale.AppResources.AppNoTienePermisos).ConfigureAwait(true);
                    return false;
                }

                // DeleteEvent looks events up in the same calendar name; both places must change
                // together.
                Plugin.Calendars.Abstractions.Calendar calendar = await GetCalendar(Parametro.CalendarioNombre).ConfigureAwait(false);

                if (calendar == null)
                {
                    await UIManager.DisplayAlert(Locale.AppResources.CalendarManager_ErrorCalendario).ConfigureAwait(true);
                    return false;
                }

                // With horaInicio 10:00 and the default duracion of 60, the event ends at 11:00.
                DateTime horaFin = horaInicio.AddMinutes(duracion);

                //Si ya existía un evento para esa cita, actualizar. Si no, añadir un nuevo evento al calendario
                var eventosCalendario = await calendars.GetEventsAsync(calendar, horaInicio, horaFin).ConfigureAwait(false);

                // The window also returns events that only overlap it, so the event of this
                // appointment is the one with its title and start. Every match gets updated.
                List<CalendarEvent> eventosSelecionados = eventosCalendario.Where(e => e.Name == titulo && e.Start == horaInicio).ToList();

                if (eventosSelecionados.Count > 0)
                {
                    //Update en todos los eventos del calendario que tengan titulo=tituloCita
                    foreach (var eventoCalendario in eventosSelecionados)
                    {
                        await CreateOrUpdateEventAsync(calendar, eventoCalendario, titulo, descripcion, horaInicio, horaFin, lugar, recordar).ConfigureAwait(false);
                    }
                }

                //La cita no existe en el calendario. Creamos un CalendarEvent nuevo
                else
                {
                    CalendarEvent evento = new CalendarEvent();
                    await CreateOrUpdateEventAsync(calendar, evento, titulo, descripcion, horaInicio, horaFin, lugar, recordar).ConfigureAwait(false);
                }

                // Set only after every step above has finished, so the caller gets false on any
                // exception.
                eventoCreado = true;
            }
            catch (Exception ex)
            {
                Logger.LogError($"Hubo un problema creando el evento en el calendario del dispositivo: {ex}");
            }

            return eventoCreado;
        }


        // Recibe la hora de inicio y el título de la cita para borrarla del calendario
        public async Task DeleteEvent(DateTime fechaHora, string titulo)
        {
            try
            {
                // Only checks the permission and never asks for it, so a deletion never triggers a
                // prompt.
                if (!await PermissionManager.CheckPermission(Permiso.Calendar).ConfigureAwait(true))
                {
                    return;
                }

                Plugin.Calendars.Abstractions.Calendar calendar = await GetCalendar(Parametro.CalendarioNombre).ConfigureAwait(false);

                if (calendar != null)
                {
                    // The window is always one hour from the start, whatever duracion the event
                    // was created with. For a 10:00 start it covers events from 10:00 to 11:00.
                    var eventos = await calendars.GetEventsAsync(calendar, fechaHora, fechaHora.AddHours(1)).ConfigureAwait(false);

                    //En principio debería haber 1 único evento de la cita en esta fecha y hora como mucho
                    var evento = eventos.FirstOrDefault(e => e.Name == titulo && e.Start == fechaHora);

                    if (evento == null)
                    {
                        return;
                    }

                    if (await calendars.DeleteEventAsync(calendar, evento).ConfigureAwait(false))
                    {
                        Logger.LogDebug("CitasMisCitasViewModel: Cita eliminada del calendario del dispositivo");
                    }
                    else
                    {
                        Logger.LogDebug("CitasMisCitasViewModel: Hubo un problema al eliminar la cita del calendario del dispositivo");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Hubo un problema al eliminar el evento del calendario: " + ex);
            }
        }


        //Antes se recibía un evento con las fechas ya informadas. Ahora se informan dentro de esta función
        private async Task CreateOrUpdateEventAsync(Plugin.Calendars.Abstractions.Calendar calendario, CalendarEvent evento, string titulo, string descripcion, DateTime horaInicio, DateTime horaFin, string lugar, int recordar)
        {
            evento.Name = titulo;
            evento.Description = descripcion;
            evento.Location = lugar;
            evento.Start = horaInicio;
            evento.End = horaFin;
            // TimeBefore counts from the event start, so with recordar 60 a 10:00 appointment
            // alerts at 09:00.
            CalendarEventReminder recordador = new CalendarEventReminder { TimeBefore = TimeSpan.FromMinutes(recordar), Method = CalendarReminderMethod.Default };

            if (evento.Reminders == null)
            {
                evento.Reminders = new List<CalendarEventReminder>();
            }

            // Added alongside any other reminders the event already has; an update does not repeat it.
            if (!evento.Reminders.Any(r => r.TimeBefore == recordador.TimeBefore))
                evento.Reminders.Add(recordador);
            await calendars.AddOrUpdateEventAsync(calendario, evento).ConfigureAwait(false);
        }
    }
}
