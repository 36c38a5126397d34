using System.Collections.Generic;
using System.Runtime.Serialization;

using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    /// <summary>
    /// Base class for all the document deletion messages sent through EDiscovery service bus <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.DocumentDeletion"/> 
    /// </summary>
    [DataContract]
    [KnownType(typeof(IndexDocumentDeletionMessage))]
    [KnownType(typeof(ReviewDocumentDeletionMessage))]
    [KnownType(typeof(ProcessingDocumentDeletionMessage))]
    public abstract class DocumentDeletionMessageBase<T>
    {
        /// <summary>
        /// Task Id
        /// </summary>
        [DataMember]
        public string TaskId { get; set; }

        /// <summary>
        /// Deletion skip priority.
        /// A skip priority determines if an <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.DocumentDeletion"/> folowing a 
        /// <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.DocumentDeletion"/> with higher skip priority should be skipped.
        /// Example:
        /// - In case a <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.IndexDocumentDeletion"/> is sent in the queue all the <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.ProcessingDocumentDeletion"/>
        /// and <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.ReviewDocumentDeletion"/> with lower skip priority for those documents should be skipped because the <see cref="T:BelraRia.EDiscovery.Services.Events.Deletion.IndexDocumentDeletion"/>
        /// would handle the deletion of those documents too.
        /// </summary>
        [DataMember]
        public int SkipPriority { get; set; }

        /// <summary>
        /// Matter Id
        /// </summary>
        [DataMember]
        public long MatterId { get; set; }

        /// <summary>
        /// Documents to be deleted.
        /// </summary>
        [DataMember]
        public IEnumerable<T> DocumentsToDelete { get; set; }

        /// <summary>
        /// Operation status.
        /// </summary>
        [DataMember]
        public OperationContext OperationContext { get; set; }
    }
}
