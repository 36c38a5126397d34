/*
 * Exception that carries a settable string error code. Neither constructor sets it, so ErrorCode
 * stays null until a caller assigns it.
 */
using System;

namespace BelraRia.EDiscovery.Common.Exceptions
{
    public class ErrorCodeAwareException : Exception
    {
        public string ErrorCode { get; set; }

        public ErrorCodeAwareException(string message, Exception origin) : base(message, origin)
        {
        }

        public ErrorCodeAwareException(string message) : base(message)
        {
        }
    }
}
