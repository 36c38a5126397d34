using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [DataContract]
    public class DownloadAuditMessage : AuditMessageBase
    {
        /// <summary>
        /// DocumentId stays zero unless it is set; Validate does not check it.
        /// </summary>
        public DownloadAuditMessage(byte[] payload)
        {
            Payload = payload;
        }

        /// <summary>
        /// The matter document ID that just has been downloaded
        /// </summary>
        [DataMember]
        public long DocumentId { get; set; }
    }
}
