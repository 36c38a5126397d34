using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to indicate end of the jobs for particular matter.
    /// </summary>
    [DataContract]
    public class StopMatterJobsMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies matter identifier
        /// </summary>
        [DataMember]
        public long MatterId { get; private set; }

        /// <summary>
        /// Stops every job of the matter, not just one version.
        /// </summary>
        public StopMatterJobsMessage(long matterId) : base(Guid.Empty)
        {
            MatterId = matterId;
        }
    }
}
