using System.Collections.Generic;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Review.Services
{
    /// <summary>
    /// Point of share documents for indexing in ELK.
    /// </summary>
    [ServiceContract]
    public interface IDataImport
    {
        /// <summary>
        /// Add list of document dto to index storage.
        /// </summary>
        /// <param name="matterId">Matter id.</param>
        /// <param name="documentDtos">Document dto list.</param>
        /// <returns>Map the document id with error message.</returns>
        [OperationContract]
        Dictionary<long, string> AddDocuments(long matterId, DocumentDto[] documentDtos);

        /// <summary>
        /// Closing documents batch as completed.
        /// </summary>
        /// <param name="matterId">Id of a matter.</param>
        /// <param name="infoDtos">Contains information about document (ids, length, dcoumentIds are not exist).</param>
        [OperationContract]
        void DocumentComplete(long matterId, DocumentCompleteInfoDto[] infoDtos);

        /// <summary>
        /// Mark the data import as completed for all documents that are added for a specific matter.
        /// </summary>
        /// <param name="matterId">Id of a matter.</param>
        [OperationContract]
        bool CompleteAllDocuments(long matterId);
    }
}
