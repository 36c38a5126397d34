/*
 * Converts extraction paths between separator-joined strings, long arrays and byte arrays that
 * hold one 8-byte BitConverter value per id. String output zero-pads each id to a fixed width, so
 * strings sort like the numbers for non-negative ids. It may also end with a terminator part,
 * which parsing strips and reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools
{
    public class ExtractionPathConverter
    {
		/// <summary>
		/// 19, the digit count of Int64.MaxValue; e.g. 42 is written as 17 zeros followed by 42.
		/// </summary>
		private static readonly int PaddingLength = Convert.ToString(Int64.MaxValue).Length;
        private const char        PaddingChar     = '0';

        public static string[] FromStringToStringArray(string value)
        {
			bool containsTerminator;

			return FromStringToStringArray(value, out containsTerminator);
        }

		public static string[] FromStringToStringArray(string value, out bool containsTerminator)
		{
			containsTerminator = false;
			// Blank input gives an empty array, with the terminator flag left false.
			if (String.IsNullOrWhiteSpace(value))
			{
				return new string[] { };
			}

			var parts = value.Split(CollectorSettings.ExtractionPathSeparator);
			// Only the final part is tested, so a terminator anywhere else is kept as an ordinary
			// part.
			if (parts.Last() == CollectorSettings.ExtractionPathTerminator)
			{
				containsTerminator = true;
				return parts.Take(parts.Length - 1).ToArray();
			}

			return parts;
		}

        public static string FromStringArrayToString(IEnumerable<string> parts)
        {
            return String.Join(CollectorSettings.ExtractionPathSeparator.ToString(), parts);
        }

        /// <summary>converts an extractionpath string to an long array</summary>
        /// <param name="value">values string</param>
        /// <returns>long array</returns>
        public static long[] FromStringToLongArray(string value)
        {
			if (String.IsNullOrWhiteSpace(value))
			{
				return new long[] { };
			}

            // The terminator is already stripped, so only id parts reach long.Parse; zero padding
            // parses away, and any non-numeric part throws FormatException.
            return FromStringToStringArray(value).Select(long.Parse).ToArray();
        }

		public static long[] FromStringToLongArray(string value, out bool containsTerminator)
		{
            return FromStringToStringArray(value, out containsTerminator).Select(long.Parse).ToArray();
		}

        public static byte[] FromStringBytes(string value)
        {
            var list = new List<byte>();
            // Each id adds 8 bytes, so a three-id path gives 24 bytes.
            foreach (var id in FromStringToLongArray(value))
            {
                list.AddRange(BitConverter.GetBytes(id));
            }

            return list.ToArray();
        }

        public static string FromBytesToString(byte[] bytes)
        {
            var parts = EnumerableExtensions.Buffer(bytes, 8, 8);

            // Each chunk is read as one Int64 and padded like FromLongArrayToString, so bytes from
            // FromStringBytes come back in the padded string form.
            return String.Join(CollectorSettings.ExtractionPathSeparator.ToString(), parts.Select(part => BitConverter.ToInt64(part.ToArray(), 0).ToString(CultureInfo.InvariantCulture).PadLeft(PaddingLength, PaddingChar)));
        }

        public static long[] FromBytesToLongArray(byte[] bytes)
        {
            var parts = EnumerableExtensions.Buffer(bytes, 8, 8);
            return parts.Select(part => BitConverter.ToInt64(part.ToArray(), 0)).ToArray();
        }

        public static byte[] FromLongArrayToBytes(IEnumerable<long> parts)
        {
            return parts.SelectMany(BitConverter.GetBytes).ToArray();
        }

        public static string FromLongArrayToString(IEnumerable<long> parts, Boolean addTerminator = false)
        {
            var pathString = String.Join(CollectorSettings.ExtractionPathSeparator.ToString(), parts.Select(p => p.ToString(CultureInfo.InvariantCulture).PadLeft(PaddingLength, PaddingChar)));

            if (addTerminator)
            {
                // The separator comes first so the terminator parses as its own final part and
                // sets containsTerminator.
                pathString += CollectorSettings.ExtractionPathSeparator;
                pathString += CollectorSettings.ExtractionPathTerminator;
            }

            return pathString;
        }
    }
}
