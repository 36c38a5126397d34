using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to report state change of specified actions is started
    /// </summary>
    [DataContract]
    public class UpdateActionsStateStartedMessage : DataMessageBase
    {
        /// <summary>
        /// Specifies the updated actions
        /// </summary>
        [DataMember]
        public ICollection<ActionInfoDto> Actions { get; set; }

        /// <summary>
        /// The argument order is actions first, then service id, unlike most other messages here.
        /// </summary>
        public UpdateActionsStateStartedMessage(ICollection<ActionInfoDto> actions, Guid processingServiceId) : base(processingServiceId)
        {
            Actions = actions;
        }
    }
}
