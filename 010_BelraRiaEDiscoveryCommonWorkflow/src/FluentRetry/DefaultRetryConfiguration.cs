/*
 * Supplies a fixed retry configuration as constant-valued properties: at most 3 attempts, a 100 ms
 * starting delay capped at 10 s, a TimeSpan.MaxValue timeout, no cancellation, and no predicate or
 * failure handlers. String conversion and equality are delegated to the ConvertToString and
 * ConfigurationEquals helpers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry {
	[ExcludeFromCodeCoverage]
	public class DefaultRetryConfiguration : IRetryConfiguration, IEquatable<IRetryConfiguration> {
		public string Description => string.Empty;

		public int MaxAttemptsCount => 3;

		/// <summary>
		/// These two delays, the RetryIfAny traversal and ThrowIfInTransaction = true are the same
		/// values as Retry's private DefaultRetryOptions.
		/// </summary>
		public TimeSpan StartRetryDelay => TimeSpan.FromMilliseconds(100);

		public TimeSpan MaxRetryDelay => TimeSpan.FromSeconds(10);

		public TimeSpan Timeout => TimeSpan.MaxValue;

		public CancellationToken CancellationToken => CancellationToken.None;

		public bool ThrowIfInTransaction => true;

		public Retry.RetryPredicateTraverseOptions TraverseInnerExceptions => Retry.RetryPredicateTraverseOptions.RetryIfAny;

		public Expression<Func<Exception, int, bool>> RetryPredicate => null;

		public Action<Exception, int> FailedAttemptHandler => null;

		public Action<Exception> FailedRetryHandler => null;

		public override string ToString() {
			return this.ConvertToString();
		}

		public bool Equals(IRetryConfiguration other) {
			return this.ConfigurationEquals(other);
		}
	}
}
