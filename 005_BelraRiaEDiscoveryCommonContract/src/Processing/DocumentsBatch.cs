/*
 * Serializable list of documents of any type, with a non-generic form fixed to
 * ProcessedDocumentDto.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class DocumentsBatch<TDocumentDto>
    {
        /// <summary>
        /// Initialized inline, so a newly constructed batch starts empty rather than null.
        /// </summary>
        [DataMember]
        public List<TDocumentDto> Documents = new List<TDocumentDto>();
    }

    [DataContract()]
    public class DocumentsBatch : DocumentsBatch<ProcessedDocumentDto>
    {

    }
}
