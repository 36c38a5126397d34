/*
 * Exception for missing or malformed settings and metadata properties, thrown by
 * KeyValueExtensions. It carries the usual constructors, including the protected one that rebuilds
 * it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	[Serializable]
	public class KeyValueException : ApplicationException
	{
		public KeyValueException()
		{
		}

		public KeyValueException(string message) : base(message) 
		{
		}

		public KeyValueException(string message, Exception innerException) : base(message, innerException) 
		{
		}

		protected KeyValueException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
