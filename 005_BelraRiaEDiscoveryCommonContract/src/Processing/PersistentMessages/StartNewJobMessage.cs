using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to indicate start of new job for particular version.
    /// </summary>
    [DataContract]
    public class StartNewJobMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies version identifier.
        /// </summary>
        [DataMember]
        public long VersionId { get; private set; }

        /// <summary>
        /// Creates a job for a version without a fixed guid; use StartNewJobWithGuidMessage when
        /// the job guid must be known beforehand.
        /// </summary>
        public StartNewJobMessage(long versionId) : base(Guid.Empty)
        {
            VersionId = versionId;
        }
    }

    /// <summary>
    /// Message to indicate start of new job for particular version.
    /// </summary>
    [DataContract]
    public class StartNewJobWithGuidMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies version identifier.
        /// </summary>
        [DataMember]
        public long VersionId { get; private set; }

        /// <summary>
        /// Specifies job guid.
        /// </summary>
        [DataMember]
        public Guid JobGuid { get; private set; }

        /// <summary>
        /// Lets the sender choose the job guid so it can refer to the job before the receiver
        /// reports back.
        /// </summary>
        public StartNewJobWithGuidMessage(long versionId, Guid jobGuid) : base(Guid.Empty)
        {
            VersionId = versionId;
            JobGuid = jobGuid;
        }
    }

    [DataContract]
    public class StartNextJobMessage : DataMessageBase
    {
        [DataMember]
        public long MatterId { get; private set; }

        /// <summary>
        /// Only the matter is named; which job runs next is left to the receiver.
        /// </summary>
        public StartNextJobMessage(long matterId) : base(Guid.Empty)
        {
            MatterId = matterId;
        }

    }
}
