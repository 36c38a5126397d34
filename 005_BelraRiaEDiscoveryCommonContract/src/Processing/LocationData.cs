/*
 * Describes one job location: its custodian, source, location string, setting and pattern group
 * strings, its own GUID and an optional external GUID. JobData keeps these in its Locations
 * dictionary under a long id, and the private setters let only the constructor or deserialization
 * assign values.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class LocationData
    {
        /// <summary>
        /// Copies each argument into its property without validation; externalLocationGuid may be
        /// null.
        /// </summary>
        public LocationData(string custodianName, string source, string location, string locationSetting, string locationPatternGroups, Guid locationGuid, Guid? externalLocationGuid)
        {
            CustodianName = custodianName;
            Source = source;
            Location = location;
            LocationSetting = locationSetting;
            LocationPatternGroups = locationPatternGroups;
            LocationGuid = locationGuid;
            ExternalLocationGuid = externalLocationGuid;
        }

        [DataMember]
        public string CustodianName { get; private set; }

        [DataMember]
        public string Source { get; private set; }

        [DataMember]
        public string Location { get; private set; }

        [DataMember]
        public string LocationSetting { get; private set; }

        [DataMember]
        public string LocationPatternGroups { get; private set; }

        [DataMember]
        public Guid LocationGuid { get; private set; }

        [DataMember]
        public Guid? ExternalLocationGuid { get; private set; }
    }
}
