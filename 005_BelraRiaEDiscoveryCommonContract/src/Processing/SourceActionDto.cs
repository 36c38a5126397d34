/*
 * Data contract for the action behind a processed document: extraction path and its MIME types,
 * location, job, performer type and id, and attempt number; DocumentId and PreviousVersionActionId
 * are nullable and may be absent.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class SourceActionDto
    {
        [DataMember]
        public string ExtractionPath { get; set; }

        [DataMember]
        public string ExtractionPathMimeTypes { get; set; }

        [DataMember]
        public long LocationId { get; set; }

        [DataMember]
        public long? DocumentId { get; set; }

        [DataMember]
        public long JobId { get; set; }

        [DataMember]
        public PerformerType PerformerType { get; set; }

        [DataMember]
        public long PerformerId { get; set; }

        [DataMember]
        public long? PreviousVersionActionId { get; set; }

        [DataMember]
        public int Attempt { get; set; }
    }
}
