/*
 * Records a document left out of deletion, together with the reason it was skipped; also exported
 * to TypeScript.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [TypeScriptInterface]
    [DataContract]
    public class SkippedDocumentInfoDto
    {
        [DataMember]
        public long DocumentId { get; set; }

        [DataMember]
        public string SkipReason { get; set; }
    }
}
