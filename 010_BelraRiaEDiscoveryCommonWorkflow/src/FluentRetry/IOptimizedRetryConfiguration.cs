using System;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    /// <summary>
    /// Extends <see cref="IRetryConfiguration"/> interface for <see cref="IRetryConfigurationEditor" /> implementations which provide
    /// optimized access to both the interpreted and compiled versions of retry predicate
    /// </summary>
    /// <remarks>
    /// This interface provides more efficient implementation of the <see cref="IRetryConfiguration.RetryPredicate"/> property
    /// </remarks>
    public interface IOptimizedRetryConfiguration : IRetryConfiguration
    {
        /// <summary>
        /// Returns a compiled version of <see cref="IRetryConfiguration.RetryPredicate"/>.
        /// </summary>
        Func<Exception, Int32, Boolean> CompiledRetryPredicate { get; }
    }

    /// <summary>
    /// Provides <see cref="IRetryConfigurationSetup{T}" /> setup interface for implementations which provide
    /// optimized access to both the interpreted and compiled versions of retry predicate
    /// </summary>
    public interface IOptimizedRetryConfigurationSetup<out T> : IRetryConfigurationSetup<T> where T : IRetryConfigurationSetup<T>
    {
        /// <summary>
        /// Sets predicate used to check if invoked function should be retried.
        /// </summary>
        /// <param name="retryPredicate">Interpreted version of predicate</param>
        /// <param name="compiledRetryPredicate">Compiled version of predicate</param>
        /// <returns>Retry execution instance.</returns>
        T WithRetryPredicate(Expression<Func<Exception, Int32, Boolean>> retryPredicate, Func<Exception, Int32, Boolean> compiledRetryPredicate);
    }
}
