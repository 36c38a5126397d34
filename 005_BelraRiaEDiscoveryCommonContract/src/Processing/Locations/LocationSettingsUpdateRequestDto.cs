/*
 * Request contract for updating location settings, sent as a dictionary of string keys to string
 * values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationSettingsUpdateRequestDto
    {
        [DataMember]
        public Dictionary<string, string> Settings { get; set; }
    }
}
