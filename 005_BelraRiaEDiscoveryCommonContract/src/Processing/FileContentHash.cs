/*
 * Immutable record tying a content hash to a matter and to an integer temporary id.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class FileContentHash
    {
        [DataMember]
        public int TempId { get; private set; }
        [DataMember]
        public long MatterId { get; private set; }
        [DataMember]
        public byte[] Hash { get; private set; }

        public FileContentHash(int tempId, long matterId, byte[] hash)
        {
            this.TempId = tempId;
            this.MatterId = matterId;
            // This keeps the caller's array reference, so later changes to that array show through
            // Hash.
            this.Hash = hash;
        }
    }
}
