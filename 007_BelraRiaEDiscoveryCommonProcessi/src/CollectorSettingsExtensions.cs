using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Extensions for <see cref="IDictionary{String,String}"/> and validation extensions for values
    /// </summary>
    public static class CollectorSettingsExtensions
    {
        #region Settings extensions
        /// <summary>
        /// Gets the value by its key or returns a predefined default value
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="settings">An instance of the <see cref="IDictionary{String,String}"/></param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="defaultT">The default value.</param>
        /// <returns>Settings value</returns>
        /// <exception cref="CollectorException">When conversion from a string value throws an exception</exception>
        public static T GetOrDefaultSetting<T>(this IDictionary<string, string> settings,
            string settingName, T defaultT)
        {
            Guard.NotNull(settings, nameof(settings));
            Guard.NotNull(settingName, nameof(settingName));

            // A missing key and an empty value are treated alike: both fall back to the default
            // without any conversion attempt.
            var settingValue = settings.GetSafe(settingName);
            if (String.IsNullOrEmpty(settingValue)) return defaultT;
        
            T convertedType;
            // Conversion failure is reported as a CollectorException naming the setting, not as
            // the underlying conversion error.
            if (!settingValue.TryChangeType(out convertedType))
            {
                throw new CollectorException("Invalid format", settingName);
            }

            return convertedType;
        }

        /// <summary>
        /// Gets the value by its key or throws an exception
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="settings">An instance of the <see cref="IDictionary{String,String}"/></param>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Settings value</returns>
        /// <exception cref="CollectorException">When conversion from a string value throws an exception</exception>
        public static T GetOrThrowSetting<T>(this IDictionary<string, string> settings,
            string settingName)
        {
            Guard.NotNull(settings, nameof(settings));
            Guard.NotNull(settingName, nameof(settingName));

            var settingValue = settings.GetSafe(settingName);
            // Unlike GetOrDefaultSetting, an empty string counts as unspecified and throws here
            // rather than being converted.
            if (String.IsNullOrEmpty(settingValue))
            {
                throw new CollectorException("Must be specified", settingName);
            }

            T convertedType;
            if (!settingValue.TryChangeType(out convertedType))
            {
                throw new CollectorException("Invalid format", settingName);
            }

            return convertedType;
        }

        #endregion

        #region Regular expressions
        /// <summary>
        /// Regular expression for URL detection
        /// </summary>
        public static readonly Regex UrlRegex = new Regex(@"(?<![\w\-])(([Ww]{3}([a-zA-Z\.\-:\/]+))|(((https?):((//)|(\\\\)))([a-zA-Z&\d:#%\/$()~_?\\\-=\.]+)))(?![\w\-])");

        /// <summary>
        /// Regular expression for email address detection
        /// </summary>
        public static readonly Regex EmailAddressRegex = new Regex(@"^[a-zA-Z0-9_\-\.]+@[a-zA-Z0-9_\-\.]+\.[a-zA-Z]{2,5}$");
        #endregion

        #region Validation extensions

        /// <summary>
        /// Checks that the specified string represents a valid URL
        /// </summary>
        /// <param name="value">String value to check for validity</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Initial string value</returns>
        /// <exception cref="CollectorException">Thrown when value is not a valid URL</exception>
        public static string AssertSettingUrl(this string value, string settingName)
        {
            Guard.NotNull(value, nameof(value));
            Guard.NotNull(settingName, nameof(settingName));

            if (!UrlRegex.IsMatch(value))
            {
                throw new CollectorException("Invalid URL format", settingName);
            }
            return value;
        }

        /// <summary>
        /// Checks that the specified string represents a valid email address
        /// </summary>
        /// <param name="value">String value to check for validity</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Initial string value</returns>
        /// <exception cref="CollectorException">Thrown when value is not a valid email</exception>
        public static string AssertSettingEmailAddress(this string value, string settingName)
        {
            Guard.NotNull(value, nameof(value));
            Guard.NotNull(settingName, nameof(settingName));

            if (!EmailAddressRegex.IsMatch(value))
            {
                // The rejected value is put into the message, unlike the URL check which reports
                // only the setting name.
                throw new CollectorException("Invalid email address format: "+value, settingName);
            }
            return value;
        }

        /// <summary>
        /// Checks that the specified string value length is within the specified min-max bounds
        /// </summary>
        /// <param name="value">String value to check for length</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="min">Minimal length</param>
        /// <param name="max">Maximal length</param>
        /// <returns>Initial string value</returns>
        /// <exception cref="CollectorException">Is thrown when length is out of specified bounds</exception>
        public static string AssertSettingMinMaxEqualLength(this string value, string settingName, int min, int max)
        {
            Guard.NotNull(value, nameof(value));
            Guard.NotNull(settingName, nameof(settingName));

            // Both bounds are inclusive: with min 3 and max 5, lengths 3, 4 and 5 pass.
            if (value.Length < min)
            {
                throw new CollectorException(string.Format("Length ({0}) must be at least {1} symbols", value.Length, min),
                                             settingName);
            }
            if (value.Length > max)
            {
                throw new CollectorException(string.Format("Length ({0}) is limited to {1} symbols", value.Length, max),
                                             settingName);
            }
            return value;
        }

        /// <summary>
        /// Checks that the specified int value is within the specified min-max bounds
        /// </summary>
        /// <param name="value">Integer value to check</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="min">Minimal value</param>
        /// <param name="max">Maximal value</param>
        /// <returns>Initial integer value</returns>
        /// <exception cref="CollectorException">Is thrown when value is out of specified bounds</exception>
        public static int AssertSettingMinMaxEqual(this int value, string settingName, int min, int max)
        {
            // An int is a value type, so this null check always passes; only the setting name
            // check can fail.
            Guard.NotNull(value, nameof(value));
            Guard.NotNull(settingName, nameof(settingName));

            // Inclusive bounds: with min 1 and max 10, both 1 and 10 are accepted.
            if (value < min)
            {
                throw new CollectorException(string.Format("Must be at least {0}", min),
                                             settingName);
            }
            if (value > max)
            {
                throw new CollectorException(string.Format("Limited to {0}", max),
                                             settingName);
            }
            return value;
        }



        /// <summary>
        /// Checks that the specified value has a valid non-null reference
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="value">Value to check</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Initial <paramref name="value"/></returns>
        /// <exception cref="CollectorException">Is throws in case of null reference</exception>
        public static T AssertSettingNotNull<T>(this T value, string settingName)
        {
            // For value types this comparison is always false, so only null references and empty
            // nullables throw.
            if (value == null) throw new CollectorException("Must be specified", settingName);

            return value;
        }

        /// <summary>
        /// Checks that the specified collection length is within the specified min-max bounds
        /// </summary>
        /// <typeparam name="T">Element type</typeparam>
        /// <param name="value">Collection to check for length</param>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="min">Minimal length</param>
        /// <param name="max">Maximal length</param>
        /// <returns>Initial collection value</returns>
        /// <exception cref="CollectorException">Is thrown when entries count is out of specified bounds</exception>
        public static IEnumerable<T> AssertSettingMinMaxEqualCount<T>(this IEnumerable<T> value, string settingName, int min, int max)
        {
            Guard.NotNull(value, nameof(value));
            Guard.NotNull(settingName, nameof(settingName));

            // Count() enumerates the sequence, and the same sequence is returned to the caller, so
            // a lazy source is enumerated again on later use.
            int count = value.Count();
            if (count < min)
            {
                throw new CollectorException(string.Format("Entries count ({0}) must be at least {1}", count, min),
                                             settingName);
            }
            if (count > max)
            {
                throw new CollectorException(string.Format("Entries count ({0}) is limited to {1}", count, max),
                                             settingName);
            }
            return value;
        }

        #endregion
    }
}
