/*
 * Response to a location create request: a flag saying whether locations were created, plus
 * per-field validation results.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationCreateResponseDto
    {
        [DataMember]
        public bool LocationsWereCreated { get; set; }

        [DataMember]
        public IEnumerable<LocationValidationResultDto> ValidationResults { get; set; }
    }
}
