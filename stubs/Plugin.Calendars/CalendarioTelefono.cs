// Stand-in for the phone's calendar provider behind Plugin.Calendars: calendars and events kept in
// calendario.xml in the app-data folder; adding or deleting an event shows on the phone's screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars
{
    public class CalendarioTelefono : ICalendars
    {
        static readonly object _bloqueo = new object();

        public class Almacen
        {
            public List<Calendar> Calendarios { get; set; } = new List<Calendar>();

            public List<CalendarEvent> Eventos { get; set; } = new List<CalendarEvent>();
        }

        static string Fichero => Path.Combine(Dispositivo.Proceso.CarpetaDatos, "calendario.xml");

        static T Usar<T>(Func<Almacen, T> uso, bool guardar = false)
        {
            lock (_bloqueo)
            {
                var serializador = new XmlSerializer(typeof(Almacen));
                Almacen almacen;
                if (File.Exists(Fichero))
                    using (var lector = File.OpenRead(Fichero))
                        almacen = (Almacen)serializador.Deserialize(lector);
                else
                    almacen = new Almacen();
                var resultado = uso(almacen);
                if (guardar)
                    using (var escritor = File.Create(Fichero))
                        serializador.Serialize(escritor, almacen);
                return resultado;
            }
        }

        public Task<IList<Calendar>> GetCalendarsAsync() =>
            Task.FromResult<IList<Calendar>>(Usar(a => a.Calendarios.ToList()));

        public Task AddOrUpdateCalendarAsync(Calendar calendar) => Task.FromResult(Usar(a =>
        {
            // The Android plugin's calendar IDs are the provider's numeric row IDs; here an empty
            // ID gets a new GUID and any other ID is accepted, replacing a stored calendar with
            // it.
            if (string.IsNullOrEmpty(calendar.ExternalID))
                calendar.ExternalID = Guid.NewGuid().ToString();
            a.Calendarios.RemoveAll(c => c.ExternalID == calendar.ExternalID);
            a.Calendarios.Add(calendar);
            return true;
        }, true));

        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end) =>
            Task.FromResult<IList<CalendarEvent>>(Usar(a => a.Eventos
                .Where(e => e.CalendarID == calendar.ExternalID && e.Start < end && e.End > start).ToList()));

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.FromResult(Usar(a =>
        {
            // Event IDs follow the same scheme, and the calendar is not looked up before its ID is
            // copied into the event.
            if (string.IsNullOrEmpty(calendarEvent.ExternalID))
                calendarEvent.ExternalID = Guid.NewGuid().ToString();
            calendarEvent.CalendarID = calendar.ExternalID;
            a.Eventos.RemoveAll(e => e.ExternalID == calendarEvent.ExternalID);
            a.Eventos.Add(calendarEvent);
            Dispositivo.Proceso.Avisar($"Calendario {calendar.Name}: evento \"{calendarEvent.Name}\" el {calendarEvent.Start:dd/MM/yyyy HH:mm}"
                + $" hasta las {calendarEvent.End:HH:mm}, {calendarEvent.Location}; aviso {calendarEvent.Reminders?.LastOrDefault()?.TimeBefore.TotalMinutes} min antes");
            return true;
        }, true));

        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.FromResult(Usar(a =>
        {
            var borrado = a.Eventos.RemoveAll(e => e.ExternalID == calendarEvent.ExternalID && e.CalendarID == calendar.ExternalID) > 0;
            if (borrado)
                Dispositivo.Proceso.Avisar($"Calendario {calendar.Name}: evento \"{calendarEvent.Name}\" del {calendarEvent.Start:dd/MM/yyyy HH:mm} borrado");
            return borrado;
        }, true));
    }
}
