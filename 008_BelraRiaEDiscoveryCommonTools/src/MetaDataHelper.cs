/*
 * Turns file metadata into strings: attribute flags, lowercase extensions, compact yyyyMMddHHmmss
 * timestamps and values of other types. ConvertValueToMetadataString dispatches on the runtime
 * type. Dates without a format use the friendly-time form, and byte arrays default to hex.
 * FromFriendlyTimeToDateTime parses that timestamp back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class MetaDataHelper
	{
		public static string GetAttributesString(this FileAttributes attributes)
		{
			// Flags render as "ReadOnly, Hidden"; dropping the spaces gives "ReadOnly,Hidden".
			return attributes.ToString().Replace(" ", string.Empty);
		}

		public static string GetFileExtension(string fileName)
		{
			string extension = Path.GetExtension(fileName);
			// "Report.PDF" gives "pdf"; a name with no extension gives null, not an empty string.
			return !string.IsNullOrEmpty(extension) ? extension.TrimStart('.').ToLowerInvariant() : null;
		}

		public static string FromDateTimeToFriendlyTime(this DateTime dateTime)
		{
			DateTime safeDateTime = new DateTime(dateTime.Ticks, dateTime.Kind);
			// Rounds half a second up, since the output format drops milliseconds: 10:15:30.600
			// becomes "…101531". The last second before MaxValue is skipped because adding a
			// second would overflow.
			if (dateTime.Ticks <= DateTime.MaxValue.Ticks - TimeSpan.TicksPerSecond && dateTime.Millisecond >= 500)
			{
				safeDateTime = safeDateTime.AddSeconds(1);
			}

			return safeDateTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		public static object FromFriendlyTimeToDateTime(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}

			// Accepts a date alone or a full timestamp and returns a boxed DateTime; any other
			// text makes ParseExact throw.
			return DateTime.ParseExact(value, new[] {"yyyyMMdd", "yyyyMMddHHmmss"}, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite);
		}

		private static string ConvertToBase16String(this byte[] bytes)
		{
			// BitConverter yields "0A-FF"; stripping the dashes leaves "0AFF".
			return BitConverter.ToString(bytes).Replace("-", string.Empty);
		}

		public static string ConvertValueToMetadataString(object value, string format = null)
		{
			string metadataString;
			if (value == null)
			{
				metadataString = null;
			}
			else if (value.GetType() == typeof(object[]))
			{
				// This is an exact type match, so a string[] is not treated as object[] here and
				// falls through to ToString. Null elements become empty strings.
				metadataString = ((object[]) value).Select(o => Convert.ToString(o)).StringJoin(";");
			}
			else if (value.GetType() == typeof(byte[]))
			{
				switch (format.SafeTrimLower())
				{
					case "ext-path-binary":
						metadataString = ExtractionPathConverter.FromBytesToString((byte[]) value);
						break;
					case "base64":
						metadataString = Convert.ToBase64String((byte[]) value);
						break;
					case "base16":
					// An absent or unrecognized format lands here.
					default:
						metadataString = ((byte[]) value).ConvertToBase16String();
						break;
				}
			}
			else if (value is DateTime)
			{
				// A custom format is applied with the current culture.
				metadataString = string.IsNullOrEmpty(format) ? FromDateTimeToFriendlyTime((DateTime) value) : ((DateTime) value).ToString(format);
			}
			else
			{
				metadataString = value.ToString();
			}

			return metadataString;
		}
	}
}
