/*
 * Data contract for a matter template: its id, display name, legal review template name, shared
 * location, an associated matter id and extended properties held as an XML string.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class MatterTemplateDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string LegalReviewTemplateName { get; set; }

        [DataMember]
        public string SharedLocation { get; set; }

        [DataMember]
        public long MatterId { get; set; }

        [DataMember]
        public string ExtendedPropertiesXML { get; set; }
    }
}
