/*
 * Audit message for a completed deduplication, built only from its payload bytes, which Validate
 * requires to be non-null.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DeduplicationCompleteMessage : AuditMessageBase
    {
        public DeduplicationCompleteMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
