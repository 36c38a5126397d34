/*
 * Runs a delegate or an expression-tree function under an IRetryConfiguration and returns its
 * result.
 */
using System;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public interface IRetryExecutor
    {
        TResult Execute<TResult>(Func<TResult> function, IRetryConfiguration config);
        TResult Execute<TResult>(Expression<Func<TResult>> function, IRetryConfiguration config);
    }
}
