/*
 * Exception raised by XElementExtentions when a required XML element or attribute is absent or
 * holds text of the wrong type. The protected constructor restores it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	[Serializable]
	public class XElementException : ApplicationException
	{
		public XElementException()
		{
		}

		public XElementException(string message) : base(message) 
		{
		}

		public XElementException(string message, Exception innerException) : base(message, innerException) 
		{
		}

		protected XElementException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
