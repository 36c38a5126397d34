/*
 * Contextual audit message for exporting a document list; the constructor stores the given bytes
 * as Payload.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DocumentListExportAuditMessage : AuditContextualMessageBase
    {
        public DocumentListExportAuditMessage(byte[] payload)
        {
            this.Payload = payload;
        }
    }
}
