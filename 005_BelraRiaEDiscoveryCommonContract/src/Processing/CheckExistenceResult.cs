/*
 * Immutable result pairing a path with a binary id, set only by the constructor or by
 * deserialization.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class CheckExistenceResult
    {
        public CheckExistenceResult(string path, long binaryId)
        {
            Path = path;
            BinaryId = binaryId;
        }
        [DataMember]
        public string Path { get; private set; }
        [DataMember]
        public long BinaryId { get; private set; }
    }
}
