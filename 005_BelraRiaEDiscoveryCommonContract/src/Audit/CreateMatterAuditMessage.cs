/*
 * Contextual audit message for creating a matter; the constructor stores the given bytes as the
 * inherited Payload.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class CreateMatterAuditMessage : AuditContextualMessageBase
    {
        public CreateMatterAuditMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
