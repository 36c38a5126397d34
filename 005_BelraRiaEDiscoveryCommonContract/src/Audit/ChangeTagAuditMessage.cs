/*
 * Tag-change variant of TagAuditMessage; it passes the payload and document ids to that base
 * unchanged and adds no members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class ChangeTagAuditMessage : TagAuditMessage
    {
        public ChangeTagAuditMessage(byte[] taggingPayload, IList<long> documentIds) : base(taggingPayload, documentIds)
        {
        }
    }
}
