using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to report state change of specified actions is completed
    /// </summary>
    [DataContract]
    public class UpdateActionsStateCompletedMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies the updated actions
        /// </summary>
        [DataMember]
        private List<ActionResultDto> actions;

        /// <summary>
        /// Specifies errors of the updated actions
        /// </summary>
        [DataMember]
        private List<ActionErrorDto> errors;

        /// <summary>
        /// Updated actions
        /// </summary>
        public ReadOnlyCollection<ActionResultDto> Actions
        {
            get
            {
                // A new read-only wrapper is made on each get; it still reflects the underlying
                // list.
                return new ReadOnlyCollection<ActionResultDto>(actions);
            }
        }

        /// <summary>
        /// Action errors
        /// </summary>
        public ReadOnlyCollection<ActionErrorDto> Errors
        {
            get
            {
                // Never null after construction, because the constructor always creates the list.
                return new ReadOnlyCollection<ActionErrorDto>(errors);
            }
        }

        public UpdateActionsStateCompletedMessage(Guid processingServiceId, IEnumerable<ActionResultDto> actions,
            IEnumerable<ActionErrorDto> errors)
            : base(processingServiceId)
        {
            // A null argument yields an empty list, so Actions and Errors never throw on a
            // constructed message.
            this.actions = new List<ActionResultDto>();
            if (actions != null)
            {
                this.actions.AddRange(actions);
            }

            // Copies the input, so later changes to the caller's sequence do not affect this
            // message.
            this.errors = new List<ActionErrorDto>();
            if (errors != null)
            {
                this.errors.AddRange(errors);
            }
        }
    }
}
