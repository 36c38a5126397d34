using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Contains the result 
    /// </summary>
    [DataContract]
    public class ValidateQueriesResponse
    {
        /// <summary>
        /// A list of invalid queries
        /// </summary>
        /// <remarks>
        /// Empty if all queries are valid
        /// </remarks>
        [DataMember]
        public List<QueryValidationResult> InvalidQueries { get; set; }

        /// <inheritdoc />
        public ValidateQueriesResponse()
        {
            // The default constructor starts InvalidQueries empty rather than null, which means no
            // invalid queries.
            InvalidQueries = new List<QueryValidationResult>();
        }

        /// <inheritdoc />
        public ValidateQueriesResponse(List<QueryValidationResult> invalidQueries)
        {
            // The list is stored as given, so a null here leaves InvalidQueries null.
            InvalidQueries = invalidQueries;
        }
    }
}
