/*
 * Data contract summarizing one location for display: identity Guid, performer id, display URI,
 * creation time, status and uploaded file count.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    [TypeScriptInterface]
    [DataContract]
    public class LocationWithStatsDto
    {
        [DataMember]
        public Guid Guid { get; set; }

        [DataMember]
        public long PerformerId { get; set; }

        [DataMember]
        public string DisplayUri { get; set; }

        [DataMember]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// LocationStatus.IsFinalStatus tells whether this has reached Completed, Failed or
        /// Canceled.
        /// </summary>
        [DataMember]
        public LocationStatus Status { get; set; }

        [DataMember]
        public long UploadedFileCount { get; set; }
    }
}
