/*
 * Pairs a processed document with the SkippedReason value recorded for skipping it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class SkippedDocumentDto
    {
        [DataMember]
        public ProcessedDocumentDto Document { get; set; }

        [DataMember]
        public SkippedReason Reason { get; set; }
    }
}
