// Stand-in for Plugin.Calendars.Abstractions.CalendarEvent.
using System;
using System.Collections.Generic;

namespace Plugin.Calendars.Abstractions
{
    public class CalendarEvent
    {
        public string ExternalID { get; set; }

        /// <summary>El calendario que guarda el evento.</summary>
        public string CalendarID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public List<CalendarEventReminder> Reminders { get; set; }
    }
}
