/*
 * Contextual audit message for a mini production; Payload comes from the constructor, while
 * DocumentIds stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class MiniProductionAuditMessage : AuditContextualMessageBase
    {
        public MiniProductionAuditMessage(byte[] payload)
        {
            Payload = payload;
        }

        [DataMember]
        public ICollection<long> DocumentIds { get; set; }
    }
}
