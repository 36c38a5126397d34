using System;
using System.Configuration;
using System.Globalization;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class ConvertHelper
	{
		/// <summary>
		/// Converts a setting's text to T (enums by name, ignoring case; other types invariantly)
		/// and names the setting when the text does not convert.
		/// </summary>
		public static T ChangeTypeOrThrow<T>(string settingName, string value)
		{
			var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			try
			{
				return type.IsEnum
					? (T)Enum.Parse(type, value, true)
					: (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
			{
				throw new ConfigurationErrorsException($"Setting '{settingName}' has value '{value}' that cannot be converted to {typeof(T).Name}", ex);
			}
		}
	}
}
