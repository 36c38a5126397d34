using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Contains a list of matters and queries
    /// </summary>
    [DataContract]
    public class ValidateQueriesRequest
    {
        /// <summary>
        /// List of matters to validate queries for
        /// </summary>
        [DataMember]
        public List<long> MatterIds { get; set; }

        /// <summary>
        /// List of queries for some matters. ATM, the query will validated on all of the provided matters
        /// </summary>
        [DataMember]
        public List<string> Queries { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ValidateQueriesRequest()
        {
            
        }
        
        /// <inheritdoc />
        public ValidateQueriesRequest(List<long> matterIds, List<string> queries)
        {
            // The lists are kept by reference, with no null check. A null list makes the
            // conversion to the request DTO throw.
            MatterIds = matterIds;
            Queries = queries;
        }
    }
}
