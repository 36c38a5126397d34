/*
 * Exception for a refused redaction change, with three constructors that pass straight through to
 * Exception.
 */
using System;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    public class RedactionChangeNotAllowedException : Exception
    {
        public RedactionChangeNotAllowedException() : base() { }

        public RedactionChangeNotAllowedException(string message) : base(message) { }

        public RedactionChangeNotAllowedException(string message, Exception inner) : base(message, inner) { }
    }
}
