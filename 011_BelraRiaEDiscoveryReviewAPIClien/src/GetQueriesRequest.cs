using System.Collections.Generic;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Contains the search filter for queries
    /// </summary>
    public class GetQueriesRequest
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GetQueriesRequest"></see>
        /// </summary>
        /// <param name="matterIds">
        /// Collection of matter ids to filter queries
        /// </param>
        /// <param name="allowedDocumentFields">
        /// Filters queries to certain fields of a document
        /// </param>
        public GetQueriesRequest(IEnumerable<long> matterIds, FieldsCriteria allowedDocumentFields = null)
        {
            // Null arguments become defaults: no matter ids, and criteria that allow all fields
            // (IsStar true). Neither property is ever null.
            MatterIds = matterIds ?? new List<long>();
            AllowedDocumentFields = allowedDocumentFields ?? new FieldsCriteria(true);
        }

        /// <summary>
        /// Collection of matter ids to filter queries
        /// </summary>
        public IEnumerable<long> MatterIds
        {
            get;
            private set;
        }

        /// <summary>
        /// Filters queries to certain fields of a document
        /// </summary>
        public FieldsCriteria AllowedDocumentFields
        {
            get;
            private set;
        }
    }
}
