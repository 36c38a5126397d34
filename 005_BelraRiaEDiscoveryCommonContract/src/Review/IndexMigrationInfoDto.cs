/*
 * Reports per matter whether index migration is running and whether it has completed, as two
 * separate flags.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    [DataContract]
    public class IndexMigrationInfoDto
    {
        [DataMember]
        public long MatterId { get; set; }

        [DataMember]
        public bool IsCompleted { get; set; }

        [DataMember]
        public bool IsRunning { get; set; }
    }
}
