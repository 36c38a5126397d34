using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Processing;

namespace BelraRia.EDiscovery.Common.Processing.NodeRegistration
{
    /// <summary>
    /// Holds details about performer
    /// </summary>
    [DataContract]
    public class ProcessingServicePerformerInfo
    {
        /// <summary>
        /// Performer's name
        /// </summary>
        [DataMember]
        public string FriendlyName { get; private set; }
        /// <summary>
        /// Is performer enabled and should be used
        /// </summary>   
        [DataMember]
        public bool Enabled { get; private set; }
        /// <summary>
        /// Is performer available and can process new actions
        /// </summary>
        [DataMember]
        public bool Available { get; private set; }
        /// <summary>
        /// Performer's type
        /// </summary>
        [DataMember]
        public PerformerType PerformerType { get; private set; }
        /// <summary>
        /// List of pools that this performer can be part of
        /// </summary>
        [DataMember]
        public List<string> Pools { get; private set; }

        /// <summary>
        /// Pools is kept as the caller's list instance, so later changes to that list show through
        /// this object.
        /// </summary>
        public ProcessingServicePerformerInfo(string friendlyName, bool enabled, bool available, PerformerType performerType, List<string> pools)
        {
            FriendlyName = friendlyName;
            Enabled = enabled;
            Available = available;
            PerformerType = performerType;
            Pools = pools;
        }

        /// <summary>
        /// Used for logging; Enabled means the performer should be used, Available means it can
        /// take new actions now.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Performer name {0}, enabled (use) {1}, available {2}, type {3}", FriendlyName, Enabled, Available, PerformerType);
        }
    }
}
