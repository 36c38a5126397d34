/*
 * Data contract for a matter: its id, shared location path, index short name pattern, legal review
 * template name and the nested MatterSettingsDto.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class MatterDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public string SharedLocation { get; set; }

        [DataMember]
        public string IndexShortNamePattern { get; set; }

        [DataMember]
        public string LegalReviewTemplateName { get; set; }

        [DataMember]
        public MatterSettingsDto Settings { get; set; }
    }
}
