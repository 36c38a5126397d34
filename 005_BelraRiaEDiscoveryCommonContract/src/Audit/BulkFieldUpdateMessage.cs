/*
 * Contextual audit message for a field update applied to many documents; the constructor sets only
 * Payload, so DocumentIds must be assigned separately.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class BulkFieldUpdateMessage : AuditContextualMessageBase
    {
        public BulkFieldUpdateMessage(byte[] payload)
        {
            Payload = payload;
        }

        [DataMember]
        public ICollection<long> DocumentIds { get; set; }
    }
}
