/*
 * Request contract for creating locations, with one configuration entry per new location in
 * NewLocations.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationCreateRequestDto
    {
        [DataMember]
        public IEnumerable<NewLocationConfigurationDto> NewLocations { get; set; }
    }
}
