/*
 * Reads typed values by name from two string key-value sources: a settings dictionary and a
 * metadata PropertySet. Each typed reader first calls the matching GetStringValue overload, which
 * trims the text, enforces presence and logs the value, masking it when the name suggests a
 * credential. The reader then parses the text and throws KeyValueException on bad input. The two
 * families treat blanks differently: dictionary readers fall back to a default for blank text,
 * while PropertySet readers reject missing or blank text unless allowMissingOrEmpty is set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Globalization;
using log4net;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	static class KeyValueExtensions
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(KeyValueExtensions));

		/// <summary>
		/// The match is a case-insensitive substring test, so "AccessToken", "DbPassword" and
		/// "clientsecret" are all masked in logs, while a null name is not.
		/// </summary>
		private static bool IsSecretName(string name)
		{
			return name != null
				&& (name.IndexOf("Token", StringComparison.OrdinalIgnoreCase) >= 0
					|| name.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0
					|| name.IndexOf("Secret", StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// Returns the trimmed value. When throwIfNotExist is true, a missing key throws; when it is
		/// false, a missing key returns null. A blank value returns null, so the typed readers give
		/// their default for it.
		/// </summary>
		internal static string GetStringValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = null;
			// found is kept apart from value because a key that is present with a null value
			// passes the presence check, while a missing key does not.
			bool found = settings.TryGetValue(settingName, out value);

			if (value != null)
			{
				// Trimming happens before the value is returned, so " 42 " comes back as "42".
				value = value.Trim();
			}

			if (throwIfNotExist)
			{
				if (!found)
				{
					string error = string.Format("Could not retrieve setting '{0}'", settingName);

					logger.ErrorFormat("GetStringValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			if (string.IsNullOrWhiteSpace(value))
			{
				value = null;
			}

			// The final value is logged, so a blank setting logs as empty text.
			logger.InfoFormat("GetStringValue - Setting: {0} = {1}", settingName, IsSecretName(settingName) ? "***" : value);

			return value;
		}

		internal static bool GetBooleanValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true, bool defaultValue = false)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			bool result = defaultValue;

			// Parsing is skipped when the value is missing or blank. In that case the default is
			// kept.
			if (!string.IsNullOrWhiteSpace(value)) 
			{
				// bool.TryParse ignores case and surrounding whitespace, so "TRUE" passes, but "1"
				// or "yes" throw.
				if (!bool.TryParse(value, out result))
				{
					string error = string.Format("Setting '{0}' must have a boolean value", settingName);

					logger.ErrorFormat("GetBooleanValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		/// <summary>
		/// A blank setting, or a missing one when throwIfNotExist is false, yields defaultValue,
		/// which is -1 unless the caller passes another.
		/// </summary>
		internal static int GetIntegerValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true, int defaultValue = -1)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			int result = defaultValue;

			if (!string.IsNullOrWhiteSpace(value))
			{
				// int.TryParse uses the current culture and accepts a leading sign. A value
				// outside the int range, such as "3000000000", fails and throws.
				if (!int.TryParse(value, out result))
				{
					string error = string.Format("Setting '{0}' must have an integer value", settingName);

					logger.ErrorFormat("GetIntegerValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static int GetPositiveIntegerValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			int result = -1;

			if (!string.IsNullOrWhiteSpace(value))
			{
				// Rejects zero and negatives: "0" and "-5" throw, "1" passes. A blank value
				// returns -1.
				if (!int.TryParse(value, out result) || result < 1)
				{
					string error = string.Format("Setting '{0}' must have a positive integer value", settingName);

					logger.ErrorFormat("GetIntegerValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		/// <summary>
		/// A blank setting, or an allowed missing one, returns -1.
		/// </summary>
		internal static long GetLongValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			// A blank value returns -1, so a caller cannot tell an explicit "-1" apart from a
			// blank or allowed-missing setting.
			long result = -1;

			if (!string.IsNullOrWhiteSpace(value))
			{
				if (!long.TryParse(value, out result))
				{
					string error = string.Format("Setting '{0}' must have a long integer value", settingName);

					logger.ErrorFormat("GetLongValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static double GetDoubleValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true, double defaultValue = 0)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			double result = defaultValue;

			if (!string.IsNullOrWhiteSpace(value)) 
			{
				// double.TryParse uses the current culture, so whether "1.5" or "1,5" parses
				// depends on the machine's regional settings.
				if (!double.TryParse(value, out result))
				{
					string error = string.Format("Setting '{0}' must have a double value", settingName);

					logger.ErrorFormat("GetDoubleValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static DateTime GetDateTimeValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			DateTime result = DateTime.MinValue;

			if (!string.IsNullOrWhiteSpace(value))
			{
				// Settings dates must be exactly eight digits, year then month then day, with no
				// time part. The parsed result is midnight with an unspecified kind, and a blank
				// value returns DateTime.MinValue.
				if (!DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				{
					string error = string.Format("Setting '{0}' must have a DateTime (yyyyMMdd) value", settingName);

					logger.ErrorFormat("GetDateTimeValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static FileDateRangeType GetFileDateRangeTypeValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			// A blank value returns default(FileDateRangeType).
			FileDateRangeType result = default(FileDateRangeType);

			if (!string.IsNullOrWhiteSpace(value))
			{
				if (!FileDateRangeType.TryParse(value, out result))
				{
					string error = string.Format("Setting '{0}' must have a FileDateRangeType value", settingName);

					logger.ErrorFormat("GetFileDateRangeTypeValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static DateRange GetDateRangeValue(this Dictionary<string, string> settings, string settingName, bool throwIfNotExist = true)
		{
			string value = GetStringValue(settings, settingName, throwIfNotExist);

			DateRange result = null;

			if (!string.IsNullOrWhiteSpace(value))
			{
				try 
				{
					// Parsing is delegated to SettingInfo with the DateRange type. Any exception
					// from it is replaced by a KeyValueException naming the setting, without the
					// original exception attached.
					result = (DateRange) new SettingInfo(settingName, SettingType.DateRange).Parse(value);
				}
				catch 
				{
					string error = string.Format("Setting '{0}' must have a DateRange value", settingName);

					logger.ErrorFormat("GetDateRangeValue - {0}", error);

					throw new KeyValueException(error);
				}

				// The order check runs only when an end date is present. A start later than the
				// end throws, while an equal start and end pass.
				if (result.EndDate != null && result.EndDate.HasValue)
				{
					if (result.StartDate > result.EndDate.Value)
					{
						string error = string.Format("Setting '{0}' must have an EndDate greater than StartDate", settingName);

						logger.ErrorFormat("GetDateRangeValue - {0}", error);

						throw new KeyValueException(error);
					}
				}
			}

			return result;
		}

		internal static string GetStringValue(this PropertySet properties, string propertyName, bool allowMissingOrEmpty = false, string defaultValue = null)
		{
			string value = null;
			bool found = properties.TryGetValue(propertyName, out value);

			if (value != null)
			{
				value = value.Trim();
			}

			// When blanks are not allowed, a missing property and one whose trimmed text is empty
			// both throw, each with its own message.
			if (!allowMissingOrEmpty)
			{
				if (!found)
				{
					string error = string.Format("Could not retrieve property '{0}' from MetaData", propertyName);

					logger.ErrorFormat("GetStringValue - {0}", error);

					throw new KeyValueException(error);
				}

				if (string.IsNullOrWhiteSpace(value))
				{
					string error = string.Format("Property '{0}' has empty value", propertyName);

					logger.ErrorFormat("GetStringValue - {0}", error);

					throw new KeyValueException(error);
				}
			}
			else if (value == null)
			{
				// Only a missing value takes defaultValue. A present but blank value stays as the
				// trimmed empty string, so "  " returns "" rather than the default.
				value = defaultValue;
			}

			logger.InfoFormat("GetStringValue - Property: {0} = {1}", propertyName, IsSecretName(propertyName) ? "***" : value);

			return value;
		}

		internal static bool GetBooleanValue(this PropertySet properties, string propertyName, bool allowMissingOrEmpty = false, bool defaultValue = false)
		{
			// No default is forwarded here, so value can be null or empty only when
			// allowMissingOrEmpty is true.
			string value = GetStringValue(properties, propertyName, allowMissingOrEmpty);

			bool result = defaultValue;

			// When blanks are not allowed, the text is non-blank at this point, so parsing always
			// runs. When they are allowed, blank text keeps the default.
			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				if (!bool.TryParse(value, out result))
				{
					string error = string.Format("Property '{0}' must have a boolean value", propertyName);

					logger.ErrorFormat("GetBooleanValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static int GetIntegerValue(this PropertySet properties, string propertyName, bool allowMissingOrEmpty = false)
		{
			string value = GetStringValue(properties, propertyName, allowMissingOrEmpty);

			// A blank property that is allowed returns -1.
			int result = -1;

			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				if (!int.TryParse(value, out result))
				{
					string error = string.Format("Property '{0}' must have an integer value", propertyName);

					logger.ErrorFormat("GetIntegerValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static int GetPositiveIntegerValue(this PropertySet properties, string settingName, bool allowMissingOrEmpty = false)
		{
			string value = GetStringValue(properties, settingName, allowMissingOrEmpty);

			int result = -1;

			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				// This follows the same rule as the dictionary version: "0" or "-3" throw, while
				// "1" passes.
				if (!int.TryParse(value, out result) || result < 1)
				{
					string error = string.Format("Property '{0}' must have a positive integer value", settingName);

					logger.ErrorFormat("GetIntegerValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static long GetLongValue(this PropertySet properties, string propertyName, bool allowMissingOrEmpty = false)
		{
			string value = GetStringValue(properties, propertyName, allowMissingOrEmpty);

			long result = -1;

			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				if (!long.TryParse(value, out result))
				{
					string error = string.Format("Property '{0}' must have a long integer value", propertyName);

					logger.ErrorFormat("GetLongValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static DateTime GetDateTimeValue(this PropertySet properties, string propertyName, bool allowMissingOrEmpty = false)
		{
			string value = GetStringValue(properties, propertyName, allowMissingOrEmpty);

			DateTime result = DateTime.MinValue;

			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				// Properties use a fourteen-digit timestamp with a 24-hour clock, unlike the
				// eight-digit settings date, so an eight-digit value fails here.
				if (!DateTime.TryParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				{
					string error = string.Format("Property '{0}' must have a DateTime (yyyyMMddHHmmss) value", propertyName);

					logger.ErrorFormat("GetDateTimeValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}

		internal static FileDateRangeType GetFileDateRangeTypeValue(this PropertySet properties, string settingName, bool allowMissingOrEmpty = false)
		{
			string value = GetStringValue(properties, settingName, allowMissingOrEmpty);

			FileDateRangeType result = default(FileDateRangeType);

			if (!allowMissingOrEmpty || !string.IsNullOrWhiteSpace(value))
			{
				if (!FileDateRangeType.TryParse(value, out result))
				{
					string error = string.Format("Property '{0}' must have a FileDateRangeType value", settingName);

					logger.ErrorFormat("GetFileDateRangeTypeValue - {0}", error);

					throw new KeyValueException(error);
				}
			}

			return result;
		}
	}
}
