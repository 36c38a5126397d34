using System.Collections.Generic;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represents a result for a <see cref="GetQueriesRequest"></see>
    /// </summary>
    public class GetQueriesResponse
    {
        /// <summary>
        /// The dictionary is stored as given, not copied. Only the converters build this response.
        /// </summary>
        internal GetQueriesResponse(Dictionary<long, IEnumerable<QueryItem>> resultPerMatter)
        {
            ResultPerMatter = resultPerMatter;
        }

        /// <summary>
        /// Enumerates available queries per matter id
        /// </summary>
        public IDictionary<long, IEnumerable<QueryItem>> ResultPerMatter
        {
            get;
            private set;
        }

        /// <summary>
        /// Access queries for a matter by matter enumerates
        /// </summary>
        /// <param name="matterId">
        /// Id of matter to access queries for
        /// </param>
        /// <returns>
        /// Enumerates all suitable queries. Returns empty enumerate of no one is found
        /// </returns>
        public IEnumerable<QueryItem> this[long matterId]
        {
            get
            {
                IEnumerable<QueryItem> results;
                // A matter missing from the result gives a new empty list, not an exception. A key
                // present with a null value still returns null.
                if (!ResultPerMatter.TryGetValue(matterId, out results))
                {
                    results = new List<QueryItem>();
                }
                return results;
            }
        }
    }
}
