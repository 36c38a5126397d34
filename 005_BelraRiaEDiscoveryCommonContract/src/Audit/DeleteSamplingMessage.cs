/*
 * Audit message for deleting a sampling; it can be built empty and filled in later, or built
 * directly with its payload bytes.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DeleteSamplingMessage : AuditMessageBase
    {
        public DeleteSamplingMessage() { }

        public DeleteSamplingMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
