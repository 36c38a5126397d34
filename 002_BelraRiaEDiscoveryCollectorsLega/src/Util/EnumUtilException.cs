/*
 * Exception type for EnumUtil parse errors, with the standard constructor set. Together with
 * [Serializable], the protected SerializationInfo constructor lets it be serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	[Serializable]
	public class EnumUtilException : ApplicationException
	{
		public EnumUtilException()
		{
		}

		public EnumUtilException(string message) : base(message) 
		{
		}

		public EnumUtilException(string message, Exception innerException) : base(message, innerException) 
		{
		}

		protected EnumUtilException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
