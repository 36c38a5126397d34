/*
 * Compact job record holding the job id, its state as a plain int and the matter's shared location
 * path.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class JobShortDataDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public int State { get; set; }

        [DataMember]
        public string MatterSharedLocation { get; set; }
    }
}
