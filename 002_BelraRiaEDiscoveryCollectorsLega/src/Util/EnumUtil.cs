/*
 * Parses a string into an enum member of type T. Any parse failure is logged and rethrown as an
 * EnumUtilException whose message names the setting, or the enum type when no setting is given,
 * and lists the allowed names.
 */
using System;
using System.Web;
using log4net;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	static class EnumUtil
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(EnumUtil));

		internal static T Parse<T>(string value, string setting = null)
		{
			try 
			{
				// This Enum.Parse overload is case-sensitive and accepts numeric strings, so "7"
				// parses even if no member has that value.
				return (T)Enum.Parse(typeof(T), value);
			}
			catch
			{
				string error = string.Format("Invalid value '{0}' for setting '{1}' {{allowed values: {2}}}", value, setting == null ? typeof(T).Name : setting, String.Join(", ", Enum.GetNames(typeof(T))));

				logger.ErrorFormat("Parse - {0}", error);

				throw new EnumUtilException(error);
			}
		}
	}
}
