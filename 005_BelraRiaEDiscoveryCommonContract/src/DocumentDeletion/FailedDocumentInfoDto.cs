/*
 * Pairs a document id with the error text describing why its deletion failed; also exported as a
 * TypeScript interface.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [TypeScriptInterface]
    [DataContract]
    public class FailedDocumentInfoDto
    {
        [DataMember]
        public long DocumentId { get; set; }

        [DataMember]
        public string Error { get; set; }
    }
}
