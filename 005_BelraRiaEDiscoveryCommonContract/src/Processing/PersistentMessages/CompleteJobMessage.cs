/*
 * Persistent message that names a job by id for completion, passing Guid.Empty to the
 * DataMessageBase constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    [DataContract]
    public class CompleteJobMessage : DataMessageBase
    {
        [DataMember]
        public long JobId { get; private set; }

        public CompleteJobMessage(long jobId) : base(Guid.Empty)
        {
            JobId = jobId;
        }
    }
}
