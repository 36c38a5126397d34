using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to report the external lcoation is completed in review step
    /// </summary>
    [DataContract]
    public class ReportExternalLocationReviewCompletedMessage : DataMessageBase
    {
        /// <summary>
        /// Only the external guid is sent, unlike the processing-completed report, which also
        /// carries LocationId.
        /// </summary>
        public ReportExternalLocationReviewCompletedMessage(Guid externalLocation) : base(Guid.Empty)
        {
            ExternalLocation = externalLocation;
        }

        [DataMember]
        public Guid ExternalLocation { get; private set; }
    }
}
