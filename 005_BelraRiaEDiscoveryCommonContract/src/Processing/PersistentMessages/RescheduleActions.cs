using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Schedule all the action ids from the same processing service to the work manager to process
    /// </summary>
    [DataContract]
    public class RescheduleAllActions : DataMessageBase
    {
        /// <summary>
        /// Carries no action ids; the processing service id alone selects which actions are
        /// rescheduled.
        /// </summary>
        public RescheduleAllActions(Guid processingServiceId) : base(processingServiceId)
        {

        }
    }

    /// <summary>
    /// Message to reschedule actions
    /// </summary>
    [DataContract]
    public class RescheduleActions : DataMessageBase
    {
        /// <summary>
        /// Specifies the rescheduled action ids
        /// </summary>
        [DataMember]
        private readonly ICollection<long> actions;


        /// <summary>
        /// Returns the stored collection itself, so callers can change it; it may be null.
        /// </summary>
        public ICollection<long> Actions
        {
            get { return actions; }
        }

        /// <summary>
        /// When rescheduledActions is omitted, Actions is null, not empty.
        /// </summary>
        public RescheduleActions(Guid processingServiceId, ICollection<long> rescheduledActions = null) : base(processingServiceId)
        {
            actions = rescheduledActions;
        }
    }

    /// <summary>
    /// Data object to store rescheduled action and the related job and location data
    /// </summary>
    [DataContract]
    public class RescheduledActionData
    {
        /// <summary>
        /// Action ID
        /// </summary>
        [DataMember]
        public long Id { get; set; }
        /// <summary>
        /// Location ID
        /// </summary>
        [DataMember]
        public long LocationId { get; set; }

        /// <summary>
        /// Job ID
        /// </summary>
        [DataMember]
        public long JobId { get; set; }
    }
}
