using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    /// <summary>
    /// Model containing all the necesaary information to identify a document that should be deleted.
    /// </summary>
    [DataContract]
    public class DocumentDeletionInfoDto
    {
        /// <summary>
        /// Identifies the document that has to be deleted.
        /// </summary>
        [DataMember]
        public long DocumentId { get; set; }

        /// <summary>
        /// Identifies the original document of a link document that has to be deleted.
        /// </summary>
        [DataMember]
        public long OriginalDocumentId { get; set; }

        /// <summary>
        /// Index where the document is created.
        /// In order to delete all the system metadata and user metadata the Index has to be specified.
        /// </summary>
        [DataMember]
        public Guid Index { get; set; }

        /// <summary>
        /// Specifies the viewer media type other than SQL.
        /// Specified only in case the document has to be deleted from the Metastorage.
        /// </summary>
        [DataMember]
        public string ViewMimeType { get; set; }
    }
}
