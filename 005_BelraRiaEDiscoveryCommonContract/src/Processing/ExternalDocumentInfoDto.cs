/*
 * Data contract holding the custodian and source strings that ExternalDocumentGroupDto attaches to
 * its documents.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ExternalDocumentInfoDto
    {
        [DataMember]
        public string Custodian { get; set; }

        [DataMember]
        public string Source { get; set; }
    }
}
