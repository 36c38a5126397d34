/*
 * Holds one collected document with its review-matter id and family id, or the exception that
 * stopped its collection, and a metadata hash set to replace the computed one.
 */
using System;
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class CollectedDocument : CompositeDocument, IMetadataHashOverride
    {
        public CollectedDocument(long originalId, long originalSourceFamily)
        {
            OriginalId = originalId;
            OriginalSourceFamily = originalSourceFamily;
        }

        public static CollectedDocument CreateFailed(long originalId, Exception ex)
        {
            // A failed document gets family id 0, so IsFamilyRoot is false unless the id is 0 too.
            return new CollectedDocument(originalId, 0) { CollectionException = ex };
        }

        public long OriginalId { get; }
        public long OriginalSourceFamily { get; }
        public Exception CollectionException { get; private set; }
        public bool IsFamilyRoot => OriginalId == OriginalSourceFamily;
        public bool IsCollectedSuccessfully => CollectionException == null;

        public byte[] OverriddenMetadataHash  { get; set; }
    }
}
