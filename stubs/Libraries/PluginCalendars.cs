// Stand-in for Plugin.Calendars (the phone's calendars): the calendars made and the events added are kept
// in memory for as long as the app runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public bool CanEditEvents { get; set; }
        public List<CalendarEvent> Events { get; } = new List<CalendarEvent>();
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class CalendarEventReminder
    {
        public TimeSpan TimeBefore { get; set; }
    }
}

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static CalendarsImplementation Current { get; } = new CalendarsImplementation();
    }

    public class CalendarsImplementation
    {
        /// <summary>
        /// Calendars live only in memory here and start empty, unlike Plugin.Calendars, which uses
        /// the device's calendars.
        /// </summary>
        private readonly List<Calendar> _calendars = new List<Calendar>();

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            lock (_calendars)
            {
                return Task.FromResult<IList<Calendar>>(_calendars.ToList());
            }
        }

        /// <summary>
        /// The color is ignored here.
        /// </summary>
        public Task<Calendar> CreateCalendarAsync(string calendarName, string color = null)
        {
            var calendar = new Calendar { Name = calendarName, CanEditEvents = true };
            lock (_calendars)
            {
                _calendars.Add(calendar);
            }

            return Task.FromResult(calendar);
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            lock (_calendars)
            {
                if (!calendar.Events.Contains(calendarEvent))
                {
                    calendar.Events.Add(calendarEvent);
                }
            }

            return Task.CompletedTask;
        }
    }
}
