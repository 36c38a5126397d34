using System;

namespace BelraRia.LargePaths
{
    /// <summary>
    /// Represents an error has occurred during a file or directory procedure.
    /// </summary>
    public class LargePathException : ApplicationException
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LargePathException"/> class with an empty message and its <see cref="Exception.InnerException"/> is <see langword="null"/>.
        /// </summary>
        public LargePathException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LargePathException"/> class with a specified message.
        /// </summary>
        /// <param name="message">The message that indicates the reason for this exception.</param>
        public LargePathException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LargePathException"/> class with a specified message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that indicates the reason for this exception.</param>
        /// <param name="innerException">The <see cref="Exception"/> that is the cause of this current exception.</param>
        public LargePathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LargePathException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected LargePathException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

    }
}
