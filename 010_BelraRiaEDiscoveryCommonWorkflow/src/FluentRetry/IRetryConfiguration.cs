/*
 * Read-only retry settings consumed by RetryExecutor: attempt limit, delay bounds, timeout,
 * cancellation, transaction and inner-exception options, a retry predicate kept as an expression
 * tree, and failure handlers, with equality between configurations.
 */
using System;
using System.Threading;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public interface IRetryConfiguration : IEquatable<IRetryConfiguration>
    {
        String Description { get; }
        Int32 MaxAttemptsCount { get; }
        TimeSpan StartRetryDelay { get; }
        TimeSpan MaxRetryDelay { get; }
        TimeSpan Timeout { get; }
        CancellationToken CancellationToken { get; }
        Boolean ThrowIfInTransaction { get; }
        Retry.RetryPredicateTraverseOptions TraverseInnerExceptions { get; }

        Expression<Func<Exception, Int32, Boolean>> RetryPredicate { get; }

        Action<Exception, Int32> FailedAttemptHandler { get; }
        Action<Exception> FailedRetryHandler { get; }
    }
}
