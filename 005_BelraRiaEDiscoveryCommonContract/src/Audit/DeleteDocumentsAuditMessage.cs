/*
 * Audit message for deleting documents; the payload comes through the constructor, while
 * DocumentIds has no default and must be assigned separately.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DeleteDocumentsAuditMessage : AuditMessageBase
    {
        public DeleteDocumentsAuditMessage(byte[] payload)
        {
            this.Payload = payload;
        }

        [DataMember]
        public ICollection<long> DocumentIds { get; set; }
    }
}
