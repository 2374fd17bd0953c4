// Stand-in for Plugin.Calendars.Abstractions.Calendar.
namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string ExternalID { get; set; }

        public string Name { get; set; }
    }
}
