/*
 * Extension methods on DateTime that convert a time of Unspecified kind from a named system time
 * zone to UTC, and relabel any DateTime as Unspecified without shifting its clock value.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class TimeZoneUtil
    {
        public static readonly string UtcTimeZoneName = "UTC";

        ///<summary>
        /// Converts to UTC from timezone specified by name.
        ///</summary>
        public static DateTime ConvertToUtcFromTimezone(this DateTime dateTime, string originalTimeZoneName)
        {
            // Only Unspecified values are accepted, so a Local or Utc value cannot be converted
            // from a different zone by mistake.
            if (dateTime.Kind != DateTimeKind.Unspecified)
            {
                throw new InvalidOperationException("DateTime kind must be Unspecified");
            }
            // The exact name "UTC" skips the zone lookup and keeps the ticks as they are; other
            // unknown names make FindSystemTimeZoneById throw.
            if (originalTimeZoneName == UtcTimeZoneName)
            {
                return new DateTime(dateTime.Ticks, DateTimeKind.Utc);                
            }

            var tz = TimeZoneInfo.FindSystemTimeZoneById(originalTimeZoneName);
            return TimeZoneInfo.ConvertTimeToUtc(dateTime, tz);
        }

        public static DateTime AsUnspecified (this DateTime dateTime)
        {
            if (dateTime.Kind != DateTimeKind.Unspecified)
            {
                // Keeps the ticks and changes only the kind: 10:00 Utc becomes 10:00 Unspecified.
                return new DateTime(dateTime.Ticks, DateTimeKind.Unspecified);
            }
            return dateTime;
        }
    }
}
