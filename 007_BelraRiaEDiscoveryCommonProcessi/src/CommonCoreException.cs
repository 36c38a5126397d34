using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Common exception for Common Core.
    /// </summary>
    [Serializable]
    public class CommonCoreException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonCoreException"/> class.
        /// </summary>
        public CommonCoreException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonCoreException"/> class with a specified
        /// error message. 
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CommonCoreException(string message)
            : base(message)
        {
        }
        /// <summary>
        ///  Initializes a new instance of the Exception class with a specified
        ///  error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
        /// the current exception is raised in a catch block that handles the inner exception.</param>
        public CommonCoreException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Initializes a new instance of the Exception class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data
        /// about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information
        /// about the source or destination.</param>
        protected CommonCoreException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
