/*
 * Serializable error with a code and a message, also exported as a TypeScript interface.
 */
using System.Runtime.Serialization;

using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [TypeScriptInterface]
    [DataContract]
    public class ExposableError
    {
        [DataMember]
        public string ErrorCode { get; set; }
     
        [DataMember]
        public string Message { get; set; }
    }
}
