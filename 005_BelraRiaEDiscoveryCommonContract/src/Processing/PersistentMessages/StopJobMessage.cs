using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to indicate end of the job for particular version.
    /// </summary>
    [DataContract]
    public class StopJobMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies job identifiers.
        /// </summary>
        [DataMember]
        public long[] JobIds { get; private set; }

        /// <summary>
        /// Several jobs can be stopped with one message.
        /// </summary>
        public StopJobMessage(long[] jobIds) : base(Guid.Empty)
        {
            JobIds = jobIds;
        }
    }
}
