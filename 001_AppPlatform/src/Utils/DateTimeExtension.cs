/*
 * Extension methods that convert DateTime values between UTC and the zone held by the resolved
 * Clock singleton, and format them with the culture of the resolved ILocalization.
 */
using System;
using App.Platform.Ioc;
using App.Platform.Localization;

namespace App.Platform.Utils
{
    public static class DateTimeExtension
    {
        public static DateTime InZone(this DateTime dateTime, TimeZoneInfo zone)
        {
            // The source zone comes from the value's Kind: Utc values convert from UTC, and Local
            // or Unspecified values convert from the machine's zone.
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateTime, zone.Id);
        }

        public static DateTime ToClubTime(this DateTime instant)
        {
            return instant.InZone(Resolver.Resolve<Clock>().TimeZone);
        }

        public static string ToClubTimeString(this DateTime instant, string format)
        {
            return instant.ToClubTime().ToString(format, Resolver.Resolve<ILocalization>().Culture);
        }

        public static DateTime AsUtc(this DateTime instant)
        {
            return DateTime.SpecifyKind(instant, DateTimeKind.Utc);
        }
        
        public static DateTime ToUtc(this DateTime localDateTime)
        {
            var zone = Resolver.Resolve<Clock>().TimeZone;
            
            // Values already marked Utc pass through unchanged. Any other Kind is read as
            // wall-clock time in the Clock zone, so a Local value is not taken as machine time.
            return localDateTime.Kind == DateTimeKind.Utc
                ? localDateTime
                : TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDateTime, DateTimeKind.Unspecified), zone);
        }

        public static string ToStringCulture(this DateTime instant, string format)
        {
            return instant.ToString(format, Resolver.Resolve<ILocalization>().Culture);
        }
    }
}
