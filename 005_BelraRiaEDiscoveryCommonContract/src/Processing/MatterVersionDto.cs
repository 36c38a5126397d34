/*
 * Data contract for one matter version: name, description, owner and matter id, plus arrays of
 * sources, custodians, locations and file collector pattern groups, with the processing definition
 * and schedule held as XML strings.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class MatterVersionDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public long MatterId { get; set; }

        [DataMember]
        public SourceDto[] Sources { get; set; }

        [DataMember]
        public CustodianDto[] Custodians { get; set; }

        [DataMember]
        public LocationDto[] Locations { get; set; }

        /// <summary>
        /// JobData's ProcessDefinitionXml is documented as a copy of this value.
        /// </summary>
        [DataMember]
        public string ProcessingDefinitionXml { get; set; }

        [DataMember]
        public string ScheduleXml { get; set; }

        [DataMember]
        public FileCollectorPatternGroupDto[] FileCollectorPatternGroups { get; set; }
    }
}
