/*
 * Persistent message reporting that an external location has finished processing, identified by
 * both its numeric location id and its Guid.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Message to report the external lcoation is completed in processing step
    /// </summary>
    [DataContract]
    public class ReportExternalLocationProcessingCompletedMessage : DataMessageBase
    {
        /// <summary>
        /// Passes Guid.Empty as ProcessingServiceId; the base constructor also stamps a UTC
        /// creation time and a new correlation id.
        /// </summary>
        public ReportExternalLocationProcessingCompletedMessage(long locationId, Guid externalLocation) 
            : base(Guid.Empty)
        {
            LocationId = locationId;
            ExternalLocation = externalLocation;
        }

        [DataMember]
        public long LocationId { get; private set; }

        [DataMember]
        public Guid ExternalLocation { get; private set; }
    }
}
