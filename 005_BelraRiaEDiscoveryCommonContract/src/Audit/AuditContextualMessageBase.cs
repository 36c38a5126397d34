/*
 * Adds a context hash and raw context bytes to the base audit message, for audit types that carry
 * context.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public abstract class AuditContextualMessageBase : AuditMessageBase
    {
        [DataMember]
        public string ContextHash { get; set; }

        [DataMember]
        public byte[] ContextPayload { get; set; }
    }
}
