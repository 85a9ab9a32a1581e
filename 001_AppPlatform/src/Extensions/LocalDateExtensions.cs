/*
 * Finds the date on which the week containing a given date starts, for any chosen first weekday.
 */
using System;

namespace App.Platform.Extensions
{
    public static class LocalDateExtensions
    {
        public static int DaysInWeek = 7;

        public static DateTime GetStartDayOfWeek(this DateTime date, DayOfWeek firstDayOfWeek)
        {
            // Example: Sunday with Monday as the first day gives 7 + (0 - 1) = 6, so the result is
            // 6 days earlier.
            int daysOffset = DaysInWeek + ((int)date.DayOfWeek - (int)firstDayOfWeek);
            int offset = -((daysOffset) % DaysInWeek);
            return date.AddDays(offset);
        }
    }
}
