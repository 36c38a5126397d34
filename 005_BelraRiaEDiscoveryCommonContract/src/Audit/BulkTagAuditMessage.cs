/*
 * Bulk tag and bulk untag audit messages share one base that stores the payload and the document
 * id list. The two subclasses add nothing and differ only in their runtime type, and each is
 * listed as a known type on AuditMessageBase.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class BulkTagAuditMessageBase : AuditContextualMessageBase
    {
        /// <summary>
        /// The documentIds list is stored by reference, so later changes the caller makes to that
        /// list appear in the message.
        /// </summary>
        public BulkTagAuditMessageBase(byte[] bulkTaggingPayload, IList<long> documentIds)
        {
            Payload = bulkTaggingPayload;
            DocumentIds = documentIds;
        }

        [DataMember]
        public IList<long> DocumentIds { get; set; }
       
    }

    [DataContract]
    public class BulkTagAuditMessage : BulkTagAuditMessageBase
    {
        public BulkTagAuditMessage(byte[] bulkTaggingPayload, IList<long> documentsInfo) : base(bulkTaggingPayload, documentsInfo)
        {
        }
    } 

    [DataContract]
    public class BulkUnTagAuditMessage : BulkTagAuditMessageBase
    {
        public BulkUnTagAuditMessage(byte[] bulkTaggingPayloadXml, IList<long> documentsInfo) : base(bulkTaggingPayloadXml, documentsInfo)
        {
        }
    }
}
