using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Perfomer load information
    /// </summary>
    [DataContract]
    [DebuggerDisplay("PerformerName = {PerformerName}, JobInStock = {JobInStock}")]
    public class CurrentPerformerWorkload
    {
        /// <summary>
        /// Performer name
        /// </summary>
        [DataMember]
        public string PerformerName { get; private set; }

        /// <summary>
        /// Performer approximated work load
        /// </summary>
        [DataMember]
        public TimeSpan JobInStock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentPerformerWorkload"/> class.
        /// </summary>
        /// <param name="performerName">Performer name</param>
        /// <param name="jobInStock">Performer approximated work load</param>
        public CurrentPerformerWorkload(string performerName, TimeSpan jobInStock)
        {
            // The name is fixed after construction because it doubles as the key in CurrentLoad's
            // dictionary.
            PerformerName = performerName;
            // JobInStock stays settable so CurrentLoad can update the load without replacing the
            // record.
            JobInStock = jobInStock;
        }
    }
}
