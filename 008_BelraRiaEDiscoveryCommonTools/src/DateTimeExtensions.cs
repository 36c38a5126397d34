/*
 * Drops the sub-second part of a DateTime by rebuilding it from year down to second, keeping the
 * original Kind.
 */
using System;

// ReSharper disable once CheckNamespace

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class DateTimeExtensions
    {
        public static DateTime TruncateMilliseconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
        }
    }
}
