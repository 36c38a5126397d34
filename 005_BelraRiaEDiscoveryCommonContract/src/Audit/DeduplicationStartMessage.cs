/*
 * Audit message marking the start of deduplication; its only constructor takes the payload bytes
 * and stores them in Payload.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DeduplicationStartMessage : AuditMessageBase
    {
        public DeduplicationStartMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
