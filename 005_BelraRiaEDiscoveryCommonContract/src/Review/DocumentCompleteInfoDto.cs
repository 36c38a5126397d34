/*
 * Serializable wrapper carrying only a document id.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    [DataContract]
    public class DocumentCompleteInfoDto
    {
        [DataMember]
        public long DocumentId { get; set; }
    }
}
