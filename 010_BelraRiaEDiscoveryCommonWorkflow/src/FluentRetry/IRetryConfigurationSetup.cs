/*
 * Fluent setter contract shared by configuration editors and retryable wrappers: each With* call
 * sets one IRetryConfiguration setting and returns a T, which callers must keep using, since an
 * implementation may return itself or a different instance. The self-referencing constraint lets
 * generic extensions such as WithUnlimitedAttempts return the caller's own type.
 */
using System;
using System.Threading;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public interface
        IRetryConfigurationSetup<out T> where T : IRetryConfigurationSetup<T>
    {
        T WithDescription(String description);
        T WithMaxAttemptsCount(Int32 maxAttemptsCount);
        T WithIncreasingRetryDelayInitialValue(TimeSpan startRetryDelay);
        T WithIncreasingRetryDelayMaxValue(TimeSpan maxRetryDelay);
        T WithTimeout(TimeSpan timeout);
        T WithCancellationToken(CancellationToken cancellationToken);
        T WithThrowIfInTransaction(Boolean throwIfInTransaction);
        T WithTraverseInnerExceptions(Retry.RetryPredicateTraverseOptions traverseInnerExceptions);

        T WithRetryPredicate(Expression<Func<Exception, Int32, Boolean>> retryPredicate);

        T WithFailedAttemptHandler(Action<Exception, Int32> failedAttemptHandler);
        T WithFailedRetryHandler(Action<Exception> failedRetryHandler);
    }
}
