/*
 * Deletion message over DocumentDeletionInfoDto items that also carries an optional processing
 * matter id.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [DataContract]
    public class ProcessingDocumentDeletionMessage : DocumentDeletionMessageBase<DocumentDeletionInfoDto>
    {
        [DataMember]
        public long? ProcessingMatterId { get; set; }
    }
}
