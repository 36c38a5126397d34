/*
 * Audit message for creating a sampling; the parameterless constructor leaves Payload null, so
 * Payload must be set before Validate.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class CreateSamplingMessage : AuditMessageBase
    {
        public CreateSamplingMessage() { }

        public CreateSamplingMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
