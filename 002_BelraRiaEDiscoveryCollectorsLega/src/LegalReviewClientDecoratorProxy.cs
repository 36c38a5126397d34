/*
 * Wraps a review client so that each remote call runs inside a scope opened by the decorator
 * function and disposed when the call returns or throws. Calls pass through unchanged; the proxy
 * adds no state beyond the two fields.
 */
using System;
using System.Collections.Generic;
using Amib.Threading;
using BelraRia.EDiscovery.Review.API.ClientLibrary;

namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class LegalReviewClientDecoratorProxy : ILegalReviewClient
    {
        readonly ILegalReviewClient impl;
        /// <summary>
        /// Called once per wrapped call; the IDisposable it returns marks the end of that call's
        /// scope.
        /// </summary>
        readonly Amib.Threading.Func<IDisposable> decorator;

        public LegalReviewClientDecoratorProxy(ILegalReviewClient impl, Amib.Threading.Func<IDisposable> decorator)
        {
            this.impl = impl;
            this.decorator = decorator;
        }

        /// <summary>
        /// Dispose and CloseOrAbort reach the client directly, without opening a decorator scope.
        /// </summary>
        public void Dispose()
        {
            impl.Dispose();
        }

        public IEnumerable<MatterInfo> GetMatters()
        {
            // The using block disposes the scope after impl returns, including when it throws.
            using (decorator())
                return impl.GetMatters();
        }

        public GetSnapshotResponse GetSnapshot(long matterId, string query, ExpandFamilyMode expandFamilyMode)
        {
            using (decorator())
                return impl.GetSnapshot(matterId, query, expandFamilyMode);
        }

        public GetDocumentsResponse GetDocuments(long matterId, long snapshotId, string[] selectFields, int take, long skip)
        {
            using (decorator())
                return impl.GetDocuments(matterId, snapshotId, selectFields, take, skip);
        }

        public MatterDefinition GetMatterDefinition(long matterId)
        {
            using (decorator())
                return impl.GetMatterDefinition(matterId);
        }

        public GetQueriesResponse GetQueries(GetQueriesRequest request)
        {
            using (decorator())
                return impl.GetQueries(request);
        }

        public ValidateQueriesResponse ValidateQueries(ValidateQueriesRequest request)
        {
            using (decorator())
                return impl.ValidateQueries(request);
        }

        public void CloseOrAbort()
        {
            impl.CloseOrAbort();
        }
    }
}
