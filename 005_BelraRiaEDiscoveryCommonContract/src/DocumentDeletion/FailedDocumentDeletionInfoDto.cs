using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    /// <summary>
    /// Model containing the information for a document that failed to be deleted
    /// </summary>
    [DataContract]
    public class FailedDocumentDeletionInfoDto
    {
        /// <summary>
        /// <see cref="DocumentDeletionInfoDto"/>
        /// </summary>
        [DataMember]
        public DocumentDeletionInfoDto DocumentDeletionInfo { get; set; }

        /// <summary>
        /// Failure message.
        /// </summary>
        [DataMember]
        public string Reason { get; set; }
    }
}
