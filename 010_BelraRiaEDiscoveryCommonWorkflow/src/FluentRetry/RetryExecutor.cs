/*
 * Runs a function under an IRetryConfiguration by unpacking its settings into
 * Retry.RetryIfExpectedException. The retry predicate is the configuration's precompiled delegate
 * when it implements IOptimizedRetryConfiguration and has one; otherwise it is a wrapper that
 * compiles the expression on first use.
 */
using System;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public class RetryExecutor : IRetryExecutor
    {
        public TResult Execute<TResult>(Func<TResult> function, IRetryConfiguration config)
        {
            // If neither a compiled delegate nor an expression is set, null is passed on as the
            // predicate.
            var retryPredicateCompiled =
                (config as IOptimizedRetryConfiguration)?.CompiledRetryPredicate ??
                LazyCompiledPredicate(config.RetryPredicate);

            return
                Retry.RetryIfExpectedException<Exception, TResult>(
                    function,
                    config.MaxAttemptsCount,
                    config.Timeout,
                    config.CancellationToken,
                    Retry.Options(config.StartRetryDelay, config.MaxRetryDelay, config.Description, config.TraverseInnerExceptions, System.Threading.CancellationToken.None, config.ThrowIfInTransaction),
                    config.FailedAttemptHandler,
                    retryPredicateCompiled,
                    config.FailedRetryHandler
                );
        }

        public TResult Execute<TResult>(Expression<Func<TResult>> function, IRetryConfiguration config)
        {
            // The function expression is compiled on every call; nothing is cached between calls.
            return Execute(function.Compile(), config);
        }

        private Func<Exception, int, Boolean> LazyCompiledPredicate(Expression<Func<Exception, int, Boolean>> retryPredicateExpression)
        {
            if (retryPredicateExpression == null)
                return null;

            // Compilation waits until the returned delegate is first invoked and is then reused,
            // but only within this Execute call; if the delegate is never invoked, nothing is
            // compiled.
            var lazyPredicate = new Lazy<Func<Exception, int, Boolean>>(retryPredicateExpression.Compile);

            return (e, i) => lazyPredicate.Value(e, i);
        }
    }
}
