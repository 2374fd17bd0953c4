// Stand-in for Plugin.Calendars.CrossCalendars: the phone's calendar store.
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static ICalendars Current { get; } = new CalendarioTelefono();
    }
}
