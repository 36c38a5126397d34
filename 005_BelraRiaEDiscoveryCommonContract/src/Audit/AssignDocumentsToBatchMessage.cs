/*
 * Audit message recording that documents were assigned to a numbered batch and a named assignee,
 * with the inherited context fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    /// <summary>
    /// No constructor sets Payload, so callers must assign it before calling
    /// AuditMessageBase.Validate, which rejects a null Payload.
    /// </summary>
    [DataContract]
    public class AssignDocumentsToBatchMessage : AuditContextualMessageBase
    {
        [DataMember]
        public ICollection<long> DocumentIds { get; set; }

        [DataMember]
        public int BatchId { get; set; }

        [DataMember]
        public string AssignedTo { get; set; }
    }
}
