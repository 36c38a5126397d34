/*
 * Data contract for a processed document: id, source action id, MIME type, extension, performer
 * output pin name, metadata bytes and hash, binaries, and its source action and relation.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ProcessedDocumentDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public long SourceActionId { get; set; }

        [DataMember]
        public string MimeType { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public string PerformerOutputPinName { get; set; }

        [DataMember]
        public byte[] MetaDataBinary { get; set; }

        [DataMember]
        public byte[] MetaDataHash { get; set; }

        [DataMember]
        public BinaryDto[] Binaries { get; set; }

        [DataMember]
        public SourceActionDto SourceAction { get; set; }

        [DataMember]
        public SourceRelationDto? SourceRelation { get; set; }

        /// <summary>
        /// Holds further ProcessedDocumentDto instances, so documents form a tree that serializes
        /// recursively.
        /// </summary>
        [DataMember]
        public ProcessedDocumentDto[] ChildDocuments { get; set; }
    }
}
