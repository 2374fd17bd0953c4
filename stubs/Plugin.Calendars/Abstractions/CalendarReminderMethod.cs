// Stand-in for Plugin.Calendars.Abstractions.CalendarReminderMethod.
namespace Plugin.Calendars.Abstractions
{
    public enum CalendarReminderMethod
    {
        /// <summary>
        /// The plugin also defines Alert, Email and Sms.
        /// </summary>
        Default = 0
    }
}
