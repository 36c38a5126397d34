namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    using BelraRia.EDiscovery.Review.API.Contracts.V1;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;

    /// <summary>
    /// LegalReview service client interface.
    /// </summary>
    public interface ILegalReviewClient : IDisposable
    {
        /// <summary>
        /// Gets the matters from the LegalReview API.
        /// </summary>
        /// <returns>The matters retrieved</returns>
        IEnumerable<MatterInfo> GetMatters();

        /// <summary>
        /// Gets the SnapShot from LegalReview API.
        /// </summary>
        /// <param name="matterId">Id of the matter for which the snapshot to be retrieved</param>
        /// <param name="query">Query to be filtered in the snapshot</param>
        /// <param name="expandFamilyMode">Family expand mode.</param>
        /// <returns> Response of the snapshot</returns>
        GetSnapshotResponse GetSnapshot(long matterId, string query, ExpandFamilyMode expandFamilyMode);

        /// <summary>
        /// Gets documents available in a SnapShot from LegalReview API.
        /// </summary>
        /// <param name="matterId">Id of the matter for which the Documents to be retrieved</param>
        /// <param name="snapshotId">Id of the snapshot for which the Documents to be retrieved</param>
        /// <param name="selectFields">Specify which fields to return in the document, leave empty to select all.</param>
        /// <param name="take">Specify the maximum amount of documents to be returned</param>
        /// <param name="skip">Skip the first X amount of documents, 0=Start from first document</param>
        /// <returns>Response of Documents</returns>
        GetDocumentsResponse GetDocuments(long matterId, long snapshotId, string[] selectFields, int take, long skip);

        /// <summary>
        /// Get Full Details of the Matter.
        /// </summary>
        /// <param name="matterId">Id of the Matter for which details should return.</param>
        /// <returns>Full Details of the Matter.</returns>
        MatterDefinition GetMatterDefinition(long matterId);

        /// <summary>
        /// Get the LegalHold Query Records of the Matter.
        /// </summary>
        /// <param name="request">GetQueriesRequest</param>
        /// <returns>GetQueriesResponse</returns>
        GetQueriesResponse GetQueries(GetQueriesRequest request);

        /// <summary>
        /// Validate the LegalHold Query of the Matter.
        /// </summary>
        /// <param name="request">ValidateQueriesRequest</param>
        /// <returns>ValidateQueriesResponse</returns>
        ValidateQueriesResponse ValidateQueries(ValidateQueriesRequest request);

        /// <summary>
        /// Close or abort the client.
        /// </summary>
        void CloseOrAbort();
    }
}
