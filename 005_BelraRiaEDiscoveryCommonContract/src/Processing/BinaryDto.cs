/*
 * Serializable stored binary: path, length, raw hash bytes and an optional deduplication id.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class BinaryDto
    {
        [DataMember]
        public long? DeDuplicationId { get; set; }
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public long Length { get; set; }
        [DataMember]
        public byte[] BinaryHash { get; set; }
    }
}
