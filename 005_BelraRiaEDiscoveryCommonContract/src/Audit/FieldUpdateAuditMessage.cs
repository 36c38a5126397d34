/*
 * Contextual audit message for a field update; it carries the payload passed to its constructor
 * plus the inherited context fields.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class FieldUpdateAuditMessage : AuditContextualMessageBase
    {
        public FieldUpdateAuditMessage(byte[] payload)
        {
            Payload = payload;
        }
    }
}
