// Stand-in for Plugin.Calendars.Abstractions.CalendarEventReminder.
using System;
using System.Xml.Serialization;

namespace Plugin.Calendars.Abstractions
{
    public class CalendarEventReminder
    {
        /// <summary>
        /// XmlSerializer can't round-trip TimeSpan; stub-only Minutos saves it.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TimeBefore { get; set; }

        /// <summary>TimeBefore en minutos, para guardarlo.</summary>
        [XmlElement("TimeBefore")]
        public double Minutos
        {
            get => TimeBefore.TotalMinutes;
            set => TimeBefore = TimeSpan.FromMinutes(value);
        }

        public CalendarReminderMethod Method { get; set; }
    }
}
