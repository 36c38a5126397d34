using System;

namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Argument and state checks that throw at once when the condition fails.
	/// </summary>
	public static class Guard
	{
		public static void NotNull(object value, string parameterName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}

		public static void NotNullOrEmpty(string value, string parameterName)
		{
			NotNull(value, parameterName);

			if (value.Length == 0)
			{
				throw new ArgumentException("Value cannot be empty.", parameterName);
			}
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				throw new InvalidOperationException(message);
			}
		}
	}
}
