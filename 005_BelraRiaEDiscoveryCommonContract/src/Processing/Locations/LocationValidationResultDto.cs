/*
 * Outcome of validating one location field: an error flag, the error text, and the identifier of
 * the offending field.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationValidationResultDto
    {
        [DataMember]
        public bool HasError { get; set; }

        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public string ErrorFieldId { get; set; }
    }
}
