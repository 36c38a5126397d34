/*
 * Identifies a document scheduled for deletion by its id; also exported as a TypeScript interface.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [TypeScriptInterface]
    [DataContract]
    public class ScheduledDocumentInfoDto
    {
        [DataMember]
        public long DocumentId { get; set; }
    }
}
