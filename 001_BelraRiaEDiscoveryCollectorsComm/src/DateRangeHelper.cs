/*
 * Turns a date-range setting into predicates. GetDateRangeFilter maps a range type and start date
 * to a test on a DateTime. GetFileDateRangeFilter wraps that test so it checks a path by reading
 * one of the file's timestamps. GetFileDateRange reads the range setting from a string.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Xml;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Collectors.Common
{
    public static class DateRangeHelper
    {
        public static Func<string, bool> GetFileDateRangeFilter(FileDateRange fileDateRange)
        {
            Func<string, DateTime> getFileDate;
            switch (fileDateRange.FileProperty)
            {
                case FileDateProperty.Created:
                    getFileDate = LargePathFile.GetCreationTime;
                    break;
                case FileDateProperty.Modified:
                    getFileDate = LargePathFile.GetLastWriteTime;
                    break;
                case FileDateProperty.Accessed:
                    getFileDate = LargePathFile.GetLastAccessTime;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The date predicate is rebuilt on each call of the returned function, then applied to
            // the chosen timestamp of the path.
            return path => GetDateRangeFilter(fileDateRange).Invoke(getFileDate(path));
        }

        /// <summary>
        /// One day in ticks, 864,000,000,000; adding it to a midnight gives the next midnight.
        /// </summary>
        private static readonly long ticksPerDay = new TimeSpan(1, 0, 0, 0).Ticks;

        /// <summary>
        /// Filter files on a date range
        /// </summary>
        /// <param name="fileDateRange"></param>
        /// <returns></returns>
        public static Func<DateTime, bool> GetDateRangeFilter(DateRange fileDateRange)
        {
            // The time of day is dropped, so a start of 14:30 means midnight of that day, and
            // every range is counted in whole days.
            DateTime start = fileDateRange.StartDate.Date;
            Func<DateTime, bool> filter;
            switch (fileDateRange.RangeType)
            {
                case FileDateRangeType.Before:
                    filter = date => date < start;
                    break;
                case FileDateRangeType.After:
                    // After means later than the last tick of the start day, so any time on the
                    // start day itself fails.
                    filter = date => date > start.AddTicks(ticksPerDay - 1);
                    break;
                case FileDateRangeType.On:
                    // For a start day D, 00:00 and 23:59 on D pass, and 00:00 on the following day
                    // fails.
                    filter = date => date >= start && date < start.AddTicks(ticksPerDay);
                    break;
                case FileDateRangeType.OnOrBefore:
                    filter = date => date < start.AddTicks(ticksPerDay);
                    break;
                case FileDateRangeType.OnOrAfter:
                    filter = date => date >= start;
                    break;
                case FileDateRangeType.Period:
                    Guard.NotNull(fileDateRange.EndDate, nameof(fileDateRange.EndDate));
                    // EndDate is read on each call, and its whole day is included: the upper bound
                    // is the midnight after it.
                    filter = date => date >= start && date < (fileDateRange.EndDate.Value.Date).AddTicks(ticksPerDay);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return filter;
        }

        /// <summary>
        /// Return a file date range from an xml FileDataRange
        /// </summary>
        /// <param name="fileDataRangeSettingXml"></param>
        /// <returns></returns>
        public static FileDateRange GetFileDateRange(string fileDataRangeSettingXml)
        {
            // The JSON serializer reads through an XmlReader, so the text must be XML in the
            // JSON-to-XML mapping form. DtdProcessing.Prohibit makes any document carrying a DTD
            // fail to read.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FileDateRange));
            using (StringReader reader = new StringReader(fileDataRangeSettingXml))
            using (XmlTextReader xmlReader = new XmlTextReader(reader) { DtdProcessing = DtdProcessing.Prohibit })
            {
                FileDateRange result = (FileDateRange)serializer.ReadObject(xmlReader);
                return result;
            }
        }
    }
}
