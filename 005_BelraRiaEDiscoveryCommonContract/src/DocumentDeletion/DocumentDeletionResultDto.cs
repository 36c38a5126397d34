using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    /// <summary>
    /// Model the result information of a tasks that uses document deletion worker.
    /// </summary>
    [TypeScriptInterface]
    [DataContract]
    public class DocumentDeletionResultDto
    {
        /// <summary>
        /// Intilializes all the lists of <see cref="T:BelraRia.EDiscovery.Services.Events.DocumentDeletion.DocumentDeletionResultDto"/>
        /// </summary>
        public DocumentDeletionResultDto()
        {
            // The lists start empty so workers can add to them without null checks; a setter can
            // still replace one with null.
            FailedDocuments = new List<FailedDocumentInfoDto>();
            // The property name is spelled SkipedDocuments and is serialized and exported to
            // TypeScript under that name, so renaming it changes the contract.
            SkipedDocuments = new List<SkippedDocumentInfoDto>();
            ScheduledDocuments = new List<ScheduledDocumentInfoDto>();
        }

        /// <summary>
        /// List of failed documents in the worker operation due to errors.
        /// </summary>
        [DataMember]
        public List<FailedDocumentInfoDto> FailedDocuments { get; set; }

        /// <summary>
        /// List of skiped documents in the worker operation due to low priority.
        /// <see cref="DocumentDeletionMessageBase{T}.SkipPriority"/>
        /// </summary>
        [DataMember]
        public List<SkippedDocumentInfoDto> SkipedDocuments { get; set; }

        /// <summary>
        /// List of scheduled documents in the worker operation.
        /// </summary>
        [DataMember]
        public List<ScheduledDocumentInfoDto> ScheduledDocuments { get; set; }
    }
}
