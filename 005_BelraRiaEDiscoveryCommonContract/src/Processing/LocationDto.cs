/*
 * Data contract for a location configured in a matter version: its GUID, display URI, owning
 * source GUID, performer and configuration names, settings XML and an array of file collector
 * pattern group strings.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class LocationDto
    {
        [DataMember]
        public Guid GuidId { get; set; }

        [DataMember]
        public string DisplayUri { get; set; }

        [DataMember]
        public Guid SourceGuidId { get; set; }

        [DataMember]
        public string Performer { get; set; }

        [DataMember]
        public string ConfigurationName { get; set; }

        [DataMember]
        public string SettingsXml { get; set; }

        [DataMember]
        public string[] FileCollectorPatternGroups { get; set; }
    }
}
