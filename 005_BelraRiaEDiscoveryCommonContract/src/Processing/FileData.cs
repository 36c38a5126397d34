/*
 * Serializable entry for one file of an action: path, length, raw hash bytes and the id of its
 * stored binary.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class FileData
    {
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public long Length { get; set; }
        [DataMember]
        public byte[] Hash { get; set; }
        [DataMember]
        public long BinaryId { get; set; }
    }
}
