/*
 * Message carrying the outcome of a document deletion task for one matter, with the targeted
 * documents, the operation context, an apply level and the result.
 */
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [DataContract]
    public class DocumentDeletionResultMessage
    {
        [DataMember]
        public string TaskId { get; set; }

        [DataMember]
        public int SkipPriority { get; set; }

        /// <summary>
        /// The ID of the ongiing matter
        /// </summary>
        [DataMember]
        public long MatterId { get; set; }  

        /// <summary>
        /// The type is written in full because this file imports no collection namespace.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IEnumerable<long> DocumentsToDelete { get; set; }

        [DataMember]
        public OperationContext OperationContext { get; set; }

        [DataMember]
        public ApplyLevelDto ApplyLevel { get; set; }

        [DataMember]
        public DocumentDeletionResultDto Result { get; set; }
    }
}
