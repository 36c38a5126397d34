using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Collectors.LegalReview 
{
    /// <summary>
    /// Remembers which document ids were already seen, per collection source, across all contexts
    /// sharing this instance.
    /// </summary>
    internal class CollectedDocumentsDeduplicator
    {
        private readonly Dictionary<string, HashSet<long>> collectedDocsStorage = new Dictionary<string, HashSet<long>>();

        /// <summary>
        /// return true if doc was already collected
        /// </summary>
        /// <param name="docId">doc id</param>
        /// <param name="sourceUniqueKey">a source collecting (like matterId) key so you can compare id inside this source</param>
        /// <returns></returns>
        public bool CheckIfDocumentWasCollected(long docId, string sourceUniqueKey)
        {
            // The dictionary and its sets are shared by parallel work, so lookup and insert must
            // happen under one lock.
            lock (collectedDocsStorage)
            {
                // HashSet.Add returns false for an id already present, so the first caller for an
                // id gets false and every later one gets true.
                var added = collectedDocsStorage
                    .GetOrAdd(sourceUniqueKey, key =>  new HashSet<long>())
                    .Add(docId);

                // if row exists - we have doc dupclicate and shoud return true
                return added == false;
            }
        }
    }
}
