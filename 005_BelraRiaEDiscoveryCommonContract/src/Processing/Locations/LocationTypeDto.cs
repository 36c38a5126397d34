/*
 * Data contract pairing a location type's numeric identifier with its display name, exposed to
 * TypeScript.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationTypeDto
    {
        [DataMember]
        public Int64 Id { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }
    }
}
