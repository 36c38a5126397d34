/*
 * Validation outcome as a flag plus an error message, exported as a TypeScript interface.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [TypeScriptInterface]
    [DataContract]
    public class ValidationResultDto
    {
        [DataMember]
        public bool IsValid { get; set; }
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
