// Stand-in for the platform's collector error (Processors.Interface.Exceptions): the error a collector
// reports to the host, optionally naming the setting at fault.
using System;

namespace BelraRia.EDiscovery.Processors.Interface.Exceptions
{
    public class CollectorException : Exception
    {
        public CollectorException(string message) : base(message)
        {
        }

        public CollectorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CollectorException(string message, string settingName) : base($"Setting '{settingName}': {message}")
        {
        }
    }
}
