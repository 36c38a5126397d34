/*
 * Job status snapshot that carries the job's ids, matter version, state code and counters for
 * locations and for collection and processing successes and failures.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class JobStatusDto
    {
        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public Guid GuidId { get; set; }

        [DataMember]
        public long MatterVersionId { get; set; }

        [DataMember]
        public int State { get; set; }

        /// <summary>
        /// Has no DataMember, so it is not serialized; each read maps State through
        /// JobStates.GetStateName, and a code that JobStateId does not define gives "WRONG JOB
        /// STATE".
        /// </summary>
        public string StateName => JobStates.GetStateName(State);

        [DataMember]
        public long TotalLocations { get; set; }

        [DataMember]
        public long FailedCollection { get; set; }

        [DataMember]
        public long SucceededCollection { get; set; }

        [DataMember]
        public long FailedProcessing { get; set; }

        [DataMember]
        public long SucceededProcessing { get; set; }
    }
}
