/*
 * Contextual audit message for a computed query; its only constructor takes the payload, which
 * Validate requires to be non-null.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class ComputedQueryAuditMessage: AuditContextualMessageBase
    {
        public ComputedQueryAuditMessage(byte[] payload)
        {
            Payload = payload;
        }
    }
}
