using System;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class EnumHelpers
	{
		/// <summary>
		/// Parses a name or number of enum T; anything else throws ArgumentException.
		/// </summary>
		public static T Parse<T>(string value, bool ignoreCase)
		{
			return (T)Enum.Parse(typeof(T), value, ignoreCase);
		}
	}
}
