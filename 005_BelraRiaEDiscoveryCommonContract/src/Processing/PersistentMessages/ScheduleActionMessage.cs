using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to schedule action to worker process.
    /// </summary>
    [DataContract]
    public class ScheduleActionMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies action to schedule
        /// </summary>
        [DataMember]
        public long[] ActionIds { get; private set; }

        /// <summary>
        /// The ids are sent as given; an empty array schedules nothing.
        /// </summary>
        public ScheduleActionMessage(long[] actionIds) : base(Guid.Empty)
        {
            ActionIds = actionIds;
        }
    }
}
