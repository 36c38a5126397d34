using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Contains an invalid query and what's wrong with it
    /// </summary>
    [DataContract]
    public class QueryValidationResult
    {
        /// <summary>
        /// Invalid query
        /// </summary>
        [DataMember]
        public string Query { get; set; }

        /// <summary>
        /// A list of messages describing what's wrong with the query
        /// </summary>
        [DataMember]
        public List<string> ErrorMessages { get; set; }

        /// <summary>
        /// Error offsets for the provided query
        /// </summary>
        /// <remarks>
        /// Along with error messages array contains the same amount of entries
        /// </remarks>
        [DataMember]
        public List<int> ErrorOffsets { get; set; }

        /// <inheritdoc />
        public QueryValidationResult()
        {
            
        }
    }
}
