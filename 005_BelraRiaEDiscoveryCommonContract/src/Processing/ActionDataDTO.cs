/*
 * Describes one action handed to a performer. It extends ActionInfoDto's ids with the document's
 * MIME type and extension, its binaries and extraction settings, the attempt count, the
 * duplicate-check strategy and the performer type.
 */
using BelraRia.EDiscovery.Common.Contracts.Common;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Represents performer action.
    /// </summary>
    [DataContract]
    public class ActionDataDTO : ActionInfoDto, IActionData
    {
        [DataMember]
        public string DocumentMimeType { get; set; }

        [DataMember]
        public string DocumentExtension { get; set; }

        [DataMember]
        public long PerformerId { get; set; }

        [DataMember]
        public long TotalBinariesLength { get; set; }

        /// <summary>
        /// Base64 text of the binary hash, unlike the raw byte arrays FileData uses.
        /// </summary>
        [DataMember]
        public string BinaryHashBase64 { get; set; }

        [DataMember]
        public string PerformerOutputPinName { get; set; }

        [DataMember]
        public string ExtractionPath { get; set; }

        [DataMember]
        public string ExtractionPathMimeTypes { get; set; }

        /// <summary>
        /// Raw metadata bytes that travel inline with the action.
        /// </summary>
        [DataMember]
        public byte[] MetaDataBinary { get; set; }

        /// <summary>
        /// Each FileData gives the path, length, hash and binary id of one file.
        /// </summary>
        [DataMember]
        public FileData[] Files { get; set; }

        [DataMember]
        public int Attempt { get; set; }

        [DataMember]
        public ActionDuplicateDocumentsCheckStrategy ActionDuplicateDocumentsCheckStrategy { get; set; }

        [DataMember]
        public long[] PreviousVersionActionIds { get; set; }

        [DataMember]
        public PerformerType PerformerType { get; set; }
    }
}
