/*
 * Audit message for a matter definition change; it derives directly from AuditMessageBase, so it
 * carries no context hash or context payload.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class MatterDefinitionChangeAuditMessage : AuditMessageBase
    {
        public MatterDefinitionChangeAuditMessage(byte[] payload)
        {
            Payload = payload;
        }
    }
}
