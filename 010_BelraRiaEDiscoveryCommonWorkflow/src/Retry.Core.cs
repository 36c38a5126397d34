using System;
using System.Linq;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Workflow {
	public static partial class Retry {
		/// <summary>
		/// The retry core every Retry.If* method and the fluent executor forward to. Calls func until it
		/// succeeds; a TException is retried while the predicate allows it and attempts, timeout and the
		/// token last, pausing between attempts with a delay that doubles from StartRetryDelay up to
		/// MaxRetryDelay. Any other exception goes straight to the caller.
		/// </summary>
		public static TResult RetryIfExpectedException<TException, TResult>(Func<TResult> func, int maxAttemptsCount, TimeSpan timeout, CancellationToken token, IRetryOptions options,
			Action<Exception, int> attemptFailedAction = null, Func<Exception, int, bool> retryPredicate = null, Action<Exception> onFailAction = null) where TException : Exception {
			var startTime = DateTime.UtcNow;
			var retryDelay = options.StartRetryDelay;
			var attempt = 1;
			while(true) {
				try {
					return func();
				} catch(TException e) {
					// Inside a transaction a retry cannot redo the work the rollback undid, so the
					// exception goes to the caller unless the options allow retrying there.
					if(options.ThrowIfInTransaction && TransactionRetryBound.IsInTransaction) {
						throw;
					}
					if(!IsRetryAllowed(e, attempt, options.TraverseInnerExceptions, retryPredicate)) {
						throw;
					}
					if(attempt >= maxAttemptsCount || DateTime.UtcNow - startTime >= timeout || token.IsCancellationRequested) {
						onFailAction?.Invoke(e);
						throw;
					}
					attemptFailedAction?.Invoke(e, attempt);
					attempt++;
					LogWarn(e, attempt, maxAttemptsCount, startTime, timeout);
					PauseThread(retryDelay, token);
					retryDelay = retryDelay.Ticks > options.MaxRetryDelay.Ticks / 2 ? options.MaxRetryDelay : TimeSpan.FromTicks(retryDelay.Ticks * 2);
				}
			}
		}

		private static bool IsRetryAllowed(Exception e, int attempt, RetryPredicateTraverseOptions traverse, Func<Exception, int, bool> retryPredicate) {
			if(retryPredicate == null) {
				return true;
			}
			switch(traverse) {
				case RetryPredicateTraverseOptions.RetryIfAny:
					return TraverseInnerExceptions(e).Any(inner => retryPredicate(inner, attempt));
				case RetryPredicateTraverseOptions.RetryIfAll:
					return TraverseInnerExceptions(e).All(inner => retryPredicate(inner, attempt));
				default:
					return retryPredicate(e, attempt);
			}
		}
	}
}
