/*
 * Retries a delegate through many thin overloads that, directly or through one another, fix the
 * expected exception type, attempt count, timeout, cancellation token, options, predicate and
 * failure handlers, then hand them to RetryIfExpectedException. Actions are first wrapped by
 * ToFunction into Func<int>, so one generic path serves both actions and functions. The Options
 * factories clone the shared DefaultRetryOptions and override fields. SQL helpers supply
 * predicates that match deadlock and lock-timeout errors, but decline while the current thread's
 * TransactionRetryBound flag is set. RetryWrapper builds a remoting proxy that sends each call of
 * a wrapped service through IfAnyExcept<InvalidOperationException>.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.Contracts;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace BelraRia.EDiscovery.Common.Workflow {
	public static partial class Retry {
		/// <summary>
		/// Shared template for every overload that takes no options, and the source the Options
		/// factories clone. StartRetryDelay is assigned first: its setter raises MaxRetryDelay from
		/// zero to 100 ms, and the next line then sets it to 10 s.
		/// </summary>
		private static readonly RetryOptions DefaultRetryOptions = new RetryOptions {
			StartRetryDelay = TimeSpan.FromMilliseconds(100),
			MaxRetryDelay = TimeSpan.FromSeconds(10),
			ThrowIfInTransaction = true,
			TraverseInnerExceptions = RetryPredicateTraverseOptions.RetryIfAny,
			Token = CancellationToken.None
		};


		/// <summary>
		/// Compared with SqlException.Number by the private deadlock and lock-timeout checks below:
		/// 1205 is SQL Server's deadlock-victim error and 1222 its lock request timeout.
		/// </summary>
		public static readonly int DeadlockErrorNumber = 1205;
		public static readonly int LockTimeoutErrorNumber = 1222;

		private static readonly ILog Logger = LogManager.GetLogger(typeof(Retry));

		/// <summary>
		/// Runs IfAny with int.MaxValue attempts and no time limit inside a task from
		/// Task.Factory.StartNew, so the awaiting caller is not blocked, but that task's thread is
		/// occupied for every attempt and pause.
		/// </summary>
		public static async Task<TResult> RetryAsync<TResult>(Func<TResult> func) {
			return await Task.Factory.StartNew(() => IfAny(func, int.MaxValue, TimeSpan.MaxValue));
		}

		//--------------------------ANY------------------------
		[Obsolete("Use overload with CancellationToken")]
		public static void IfAnyForever(Action action, Action<Exception, int> attemptFailedAction = null, IRetryOptions retryOptions = null) {
			// Forwards CancellationToken.None, so no token can end this endless retry from
			// outside.
			IfAnyForever(action, CancellationToken.None, attemptFailedAction, retryOptions);
		}

		[Obsolete("Use overload with CancellationToken")]
		public static T IfAnyForever<T>(Func<T> func, Action<Exception, int> attemptFailedAction = null, IRetryOptions retryOptions = null) {
			return IfAnyForever(func, CancellationToken.None, attemptFailedAction, retryOptions);
		}

		/// <summary>
		/// A null retryOptions falls back to DefaultRetryOptions. The token argument, not
		/// retryOptions.Token, is what is forwarded.
		/// </summary>
		public static void IfAnyForever(Action action, CancellationToken token, Action<Exception, int> attemptFailedAction = null, IRetryOptions retryOptions = null) {
			RetryIfExpectedException<Exception, int>(action.ToFunction(), int.MaxValue, TimeSpan.MaxValue, token,
				retryOptions ?? DefaultRetryOptions, attemptFailedAction);
		}

		public static T IfAnyForever<T>(Func<T> func, CancellationToken token, Action<Exception, int> attemptFailedAction = null, IRetryOptions retryOptions = null) {
			return RetryIfExpectedException<Exception, T>(func, int.MaxValue, TimeSpan.MaxValue, token, retryOptions ?? DefaultRetryOptions, attemptFailedAction);
		}
		public static T IfAnyForeverExcept<TException, T>(Func<T> func, CancellationToken token) where TException : Exception {
			// Rebuilds the default delays with RetryIfAll traversal and passes
			// IsNotTypeOf<TException> as the predicate. That predicate returns false for a
			// TException or for a WCF fault naming it, and true for anything else.
			return RetryIfExpectedException<Exception, T>(func, int.MaxValue, TimeSpan.MaxValue, token, Options(DefaultRetryOptions.StartRetryDelay, DefaultRetryOptions.MaxRetryDelay, null, RetryPredicateTraverseOptions.RetryIfAll, token), null, IsNotTypeOf<TException>);
		}
		public static void IfAnyForeverExcept<TException>(Action action, CancellationToken token) where TException : Exception {
			IfAnyForeverExcept<TException, int>(action.ToFunction(), token);
		}
		/// <summary>
		/// Always uses DefaultRetryOptions, so delays cannot be customised through this overload.
		/// </summary>
		public static void IfAny(Action action, CancellationToken token, int retryCount, TimeSpan timeout, Action<Exception, int> attemptFailedAction = null) {
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, timeout, token, DefaultRetryOptions, attemptFailedAction);
		}

		public static void IfAny(Action action, int retryCount, TimeSpan timeout, Action<Exception, int> attemptFailedAction = null) {
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, timeout, CancellationToken.None, DefaultRetryOptions, attemptFailedAction);
		}

		public static void IfAny(Action action, int retryCount, IRetryOptions options, Action<Exception, int> attemptFailedAction) {
			// Forwards CancellationToken.None even when options carries a token; the overload
			// below forwards options.Token instead.
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, TimeSpan.MaxValue, CancellationToken.None, options, attemptFailedAction);
		}

		public static void IfAny(Action action, int retryCount, IRetryOptions options) {
			// Reads options.Token before anything else, so options must not be null here.
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, TimeSpan.MaxValue, options.Token, options);
		}

		public static TResult IfAny<TResult>(Func<TResult> func, int retryCount, IRetryOptions options) {
			return RetryIfExpectedException<Exception, TResult>(func, retryCount, TimeSpan.MaxValue, options.Token, options);
		}
		public static TResult IfAny<TResult>(Func<TResult> func, int retryCount, IRetryOptions options, Func<Exception, int, bool> retryPredicate) {
			// The caller's predicate goes in the predicate slot, and no attempt-failed handler is
			// passed.
			return RetryIfExpectedException<Exception, TResult>(func, retryCount, TimeSpan.MaxValue, options.Token, options, null, retryPredicate);
		}
		/// <summary>
		/// Retry catching any Exception for a specific retryCount and timeout. Supports inner exceptions.
		/// </summary>
		public static TResult IfAny<TResult>(Func<TResult> func, int retryCount, TimeSpan timeout, Action<Exception, int> attemptFailedAction = null) {
			return RetryIfExpectedException<Exception, TResult>(func, retryCount, timeout, CancellationToken.None, DefaultRetryOptions, attemptFailedAction);
		}

		public static TResult IfAny<TResult>(Func<TResult> func, CancellationToken token, int retryCount, TimeSpan timeout, Action<Exception, int> attemptFailedAction = null) {
			return RetryIfExpectedException<Exception, TResult>(func, retryCount, timeout, token, DefaultRetryOptions, attemptFailedAction);
		}
		//---------------------- IF CONDITION -----------------
		public static T IfCondition<T>(Func<T> func, int retryCount, Func<Exception, int, bool> retryIfTrueOrThrowPredicate, IRetryOptions retryOptions) {
			// Forwards CancellationToken.None; retryOptions.Token is not used by this overload.
			return RetryIfExpectedException<Exception, T>(func, retryCount, TimeSpan.MaxValue, CancellationToken.None, retryOptions, null, retryIfTrueOrThrowPredicate);
		}

		public static T IfCondition<T>(Func<T> func, int retryCount, TimeSpan timeout, Func<Exception, int, bool> retryIfTrueOrThrowPredicate) {
			return RetryIfExpectedException<Exception, T>(func, retryCount, timeout, CancellationToken.None, DefaultRetryOptions, null, retryIfTrueOrThrowPredicate);
		}

		public static void IfCondition(Action action, int retryCount, TimeSpan timeout, Func<Exception, int, bool> retryIfTrueOrThrowPredicate) {
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, timeout, CancellationToken.None, DefaultRetryOptions, null, retryIfTrueOrThrowPredicate);
		}

		public static void IfCondition(Action action, int retryCount, Func<Exception, int, bool> retryIfTrueOrThrowPredicate, IRetryOptions retryOptions) {
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, TimeSpan.MaxValue, CancellationToken.None, retryOptions, null, retryIfTrueOrThrowPredicate);
		}

		public static void IfCondition(Action action, CancellationToken token, int retryCount, Func<Exception, int, bool> retryIfTrueOrThrowPredicate, IRetryOptions retryOptions) {
			// Unlike the overloads above it, this one forwards the explicit token and ignores
			// retryOptions.Token.
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, TimeSpan.MaxValue, token, retryOptions, null, retryIfTrueOrThrowPredicate);
		}

		public static void IfConditionForever(Action action, CancellationToken token, Func<Exception, int, bool> retryIfTrueOrThrowPredicate) {
			// Forever variant: int.MaxValue attempts, no time limit and default options. The
			// IfSqlDeadlock overloads without an attempt count use this or the generic variant
			// below.
			RetryIfExpectedException<Exception, int>(action.ToFunction(), int.MaxValue, TimeSpan.MaxValue, token, DefaultRetryOptions, null, retryIfTrueOrThrowPredicate);
		}
		public static T IfConditionForever<T>(Func<T> func, CancellationToken token, Func<Exception, int, bool> retryIfTrueOrThrowPredicate) {
			return RetryIfExpectedException<Exception, T>(func, int.MaxValue, TimeSpan.MaxValue, token, DefaultRetryOptions, null, retryIfTrueOrThrowPredicate);
		}
		//--------------------------ONE TYPE TIMEOUT-----------------------

		public static void If<TException>(Action action, int retryCount, TimeSpan timeout) where TException : Exception {
			// Here TException itself is the expected exception type passed to the core, and no
			// predicate is supplied, unlike the IfAnyExcept family.
			RetryIfExpectedException<TException, int>(action.ToFunction(), retryCount, timeout, CancellationToken.None, DefaultRetryOptions);
		}

		public static TResult If<TException, TResult>(Func<TResult> func, int retryCount, TimeSpan timeout, IRetryOptions retryOptions) where TException : Exception {
			return RetryIfExpectedException<TException, TResult>(func, retryCount, timeout, CancellationToken.None, retryOptions);
		}
		public static TResult If<TException, TResult>(Func<TResult> func, int retryCount, TimeSpan timeout) where TException : Exception {
			return RetryIfExpectedException<TException, TResult>(func, retryCount, timeout, CancellationToken.None, DefaultRetryOptions);
		}
		//--------------------TWO TYPE ANY EXCEPT-----------------------


		public static void IfAnyExcept<TException1, TException2>(Action action, int retryCount) where TException1 : Exception where TException2 : Exception {
			// Passes null options; IfAnyExceptCore replaces them with DefaultRetryOptions.
			IfAnyExcept<TException1, TException2>(action, retryCount, null);
		}

		public static void IfAnyExcept<TException1, TException2>(Action action, int retryCount, IRetryOptions retryOptions) where TException1 : Exception where TException2 : Exception {
			// The two-type predicate tests only the exception's own type and does not look inside
			// WCF faults, unlike the single-type predicate.
			IfAnyExceptCore(action, retryCount, retryOptions, null, IsNotTypeOf<TException1, TException2>);
		}
		//--------------------ANY EXCEPT-----------------------

		public static void IfAnyExcept<TException>(Action action, int retryCount, IRetryOptions retryOptions) where TException : Exception {
			IfAnyExcept<TException>(action, retryCount, retryOptions, null);
		}

		public static void IfAnyExcept<TException>(Action action, int retryCount) where TException : Exception {
			IfAnyExcept<TException>(action, retryCount, DefaultRetryOptions);
		}

		public static void IfAnyExcept<TException>(Action action, int retryCount, IRetryOptions retryOptions, Action<Exception, int> attemptFailedAction) where TException : Exception {
			IfAnyExceptCore(action, retryCount, retryOptions, attemptFailedAction, IsNotTypeOf<TException>);
		}

		/// <summary>
		/// Treats the default RetryIfAny traversal as unset and switches it to RetryIfAll. For
		/// example, options from Options(delay, token) carry RetryIfAny and so run with RetryIfAll,
		/// while None or RetryIfAll pass through unchanged. The options are then rebuilt through
		/// Options, so the caller's instance is never modified. The token comes from the options.
		/// </summary>
		private static void IfAnyExceptCore(Action action, int retryCount, IRetryOptions retryOptions, Action<Exception, int> attemptFailedAction, Func<Exception, int, bool> retryPredicate) {
			retryOptions = retryOptions ?? DefaultRetryOptions;
			var traverseOption = retryOptions.TraverseInnerExceptions == DefaultRetryOptions.TraverseInnerExceptions ? RetryPredicateTraverseOptions.RetryIfAll : retryOptions.TraverseInnerExceptions;
			retryOptions = Options(retryOptions.StartRetryDelay, retryOptions.MaxRetryDelay, retryOptions.Description, traverseOption, retryOptions.Token, retryOptions.ThrowIfInTransaction);
			RetryIfExpectedException<Exception, int>(action.ToFunction(), retryCount, TimeSpan.MaxValue, retryOptions.Token, retryOptions, attemptFailedAction, retryPredicate);
		}


		// -------------------- EXCEPTION FOREVER ---------------
		public static void IfExceptionForever<TException>(Action action, CancellationToken token, Action<Exception, int> attemptFailedAction = null) where TException : Exception {
			RetryIfExpectedException<TException, int>(action.ToFunction(), int.MaxValue, TimeSpan.MaxValue, token, DefaultRetryOptions, attemptFailedAction);
		}

		public static TResult IfExceptionForever<TException, TResult>(Func<TResult> func, CancellationToken token, Action<Exception, int> attemptFailedAction = null) where TException : Exception {
			return RetryIfExpectedException<TException, TResult>(func, int.MaxValue, TimeSpan.MaxValue, token, DefaultRetryOptions, attemptFailedAction);
		}

		// --------------------- ON SQL DEADLOCK ---------------

		internal static bool IsSqlDeadlockException(Exception e, int ignore) {
			// Declines to retry whenever this thread is marked as being in a transaction. The int
			// parameter is ignored and exists only to match the Func<Exception, int, bool>
			// predicate shape. Only the exception handed in is tested; walking inner exceptions is
			// left to the code that calls the predicate.
			if(TransactionRetryBound.IsInTransaction) {
				return false;
			}
			// The || short-circuits, so on a deadlock the lock-timeout check and its warning are
			// skipped.
			return e.IsSqlDeadlockException() || e.IsSqlLockTimeoutException();
		}
		private static bool IsSqlDeadlockException(this Exception e) {
			// A non-SqlException gives null here and yields false. Each match writes a warning, so
			// a long retry run logs once per matching exception.
			var sqlException = e as SqlException;
			var retVal = sqlException != null && sqlException.Number == DeadlockErrorNumber;
			if(retVal) {
				Logger.Warn("Retry: SQL deadlock exception");
			}
			return retVal;
		}

		private static bool IsSqlLockTimeoutException(this Exception e) {
			var sqlException = e as SqlException;
			var retVal = sqlException != null && sqlException.Number == LockTimeoutErrorNumber;
			if(retVal) {
				Logger.Warn("Retry: SQL lock timeout exception");
			}
			return retVal;
		}

		public static void IfSqlDeadlock(Action action) {
			IfConditionForever(action, CancellationToken.None, IsSqlDeadlockException);
		}

		public static void IfSqlDeadlock(Action action, CancellationToken token) {
			IfConditionForever(action, token, IsSqlDeadlockException);
		}
		public static void IfSqlDeadlock(Action action, int maxAttemptsCount, TimeSpan retryDelay) {
			// retryDelay becomes StartRetryDelay; MaxRetryDelay stays 10 s unless retryDelay is
			// larger. For example, a 30 s delay lifts it to 30 s. No token is forwarded.
			IfCondition(action, maxAttemptsCount, IsSqlDeadlockException, Options(retryDelay));
		}

		public static TResult IfSqlDeadlock<TResult>(Func<TResult> func) {
			return IfConditionForever(func, CancellationToken.None, IsSqlDeadlockException);
		}
		//-------------------- SQL Exception ------------
		public static TResult IfSqlException<TResult>(Func<TResult> func, int retryCount, TimeSpan timeout, Action<Exception> onFailAction = null) {
			// SqlException is the expected type. onFailAction goes into the last slot, after a
			// null attempt handler and a null predicate.
			return RetryIfExpectedException<SqlException, TResult>(func, retryCount, timeout, CancellationToken.None, DefaultRetryOptions, null, null, onFailAction);
		}
		public static void IfSqlException(Action action, int retryCount, TimeSpan timeout, Action<Exception> onFailAction = null) {
			RetryIfExpectedException<SqlException, int>(action.ToFunction(), retryCount, timeout, CancellationToken.None, DefaultRetryOptions, null, null, onFailAction);
		}

		public static void IfSqlException(Action action, Action<Exception> onFailAction = null) {
			RetryIfExpectedException<SqlException, int>(action.ToFunction(), int.MaxValue, TimeSpan.MaxValue, CancellationToken.None, DefaultRetryOptions, null, null, onFailAction);
		}
		/// <summary>
		/// Clears the SQL connection pools on connection pool corruption (InvalidOperationException) and rethrows.
		/// </summary>
		public static TResult InterceptConnectionPoolCorruption<TResult>(Func<TResult> func) {
			// Any other exception passes through untouched. The bare throw keeps the original
			// stack trace after the pools are cleared.
			try {
				return func.Invoke();
			} catch(InvalidOperationException e) {
				e.ClearSqlConnectionPoolsWhenConnectionIsNotValid();
				throw;
			}
		}

		private static void LogWarn(Exception e, int attempt, int maxAttemptsCount, DateTime startTime, TimeSpan timeout) {
			// The message reports attempt - 1, so attempt 5 prints "Attempt 4".
			string msg = string.Format("Attempt {0} out of {1} failed. Time spent : {2}. Timeout : {3}. Retrying...", attempt - 1, maxAttemptsCount, DateTime.UtcNow - startTime, timeout);
			// When attempt is a multiple of 10, the exception object is passed to the logger so
			// its stack trace is written; otherwise only its message is logged.
			if(attempt % 10 == 0) {
				Logger.Warn(msg + " Error: " + e.Message, e);
			} else {
				Logger.Warn(msg + " Error: " + e.Message);
			}

		}

		private static void PauseThread(TimeSpan retryDelay, CancellationToken token) {
			// With a cancellable token, the method waits on an event that is never set. Wait then
			// returns after retryDelay, or throws OperationCanceledException as soon as the token
			// is cancelled. An uncancellable token falls back to Thread.Sleep.
			if(token.CanBeCanceled) {
				using(var waitHandle = new ManualResetEventSlim()) {
					waitHandle.Wait(retryDelay, token);
				}
			} else {
				Thread.Sleep(retryDelay);
			}
		}

		internal static bool IsNotTypeInFaultException<TEx1>(this Exception e, int attempt) where TEx1 : Exception {
			// A WCF FaultException<ExceptionDetail> carries the remote exception's type name in
			// Detail.Type. For any other exception, fault is null, the comparison is against null,
			// and the method returns true. The comparison is culture-sensitive and
			// case-insensitive, and only the exact full name matches, not derived types.
			var fault = e as FaultException<ExceptionDetail>;
			return !string.Equals(fault?.Detail?.Type, typeof(TEx1).FullName, StringComparison.CurrentCultureIgnoreCase);
		}


		internal static bool IsNotTypeOf<TEx1>(this Exception e, int attempt) where TEx1 : Exception {
			// Returns false when e is TEx1 or derives from it, or when it is a fault whose detail
			// names TEx1. Otherwise it returns true.
			return !(e is TEx1) && e.IsNotTypeInFaultException<TEx1>(attempt);
		}
		internal static bool IsNotTypeOf<TEx1, TEx2>(this Exception e, int attempt) where TEx1 : Exception where TEx2 : Exception {
			return !(e is TEx1) && !(e is TEx2);
		}

		private static Func<int> ToFunction(this Action action) {
			// Runs the action and returns a dummy 0, so void calls can share the generic
			// Func<TResult> core; the 0 is discarded by the void overloads.
			return () => {
				action(); return 0;
			};
		}

		/// <summary> Clears the sql connection pool.
		/// </summary>
		public static void ClearSqlConnectionPoolsWhenConnectionIsNotValid(this Exception e) {
			Contract.Requires(e != null);

			// Matches by message text, so only an InvalidOperationException with this exact
			// English substring triggers clearing. ClearAllPools empties every SqlClient pool in
			// the process, not just the failing connection's pool.
			if(e is InvalidOperationException && e.Message.Contains("requires an open and available Connection. The connection's current state is closed")) {
				Logger.Error("Clearing ConnectionPools after exception:", e);
				SqlConnection.ClearAllPools();
			}
		}

		/// <summary>
		/// Yields e, then its InnerException chain, through nested recursive iterators. Only the
		/// single InnerException link is followed, so the extra inner exceptions of an
		/// AggregateException are not visited. Null yields nothing.
		/// </summary>
		private static IEnumerable<Exception> TraverseInnerExceptions(Exception e) {
			if(e == null) {
				yield break;
			}
			yield return e;
			foreach(Exception inner in TraverseInnerExceptions(e.InnerException)) {
				yield return inner;
			}
		}

		public static IRetryOptions Options(TimeSpan startRetryDelay) {
			// Each factory clones the defaults and overrides only the named fields.
			// StartRetryDelay's setter may raise MaxRetryDelay: a 20 s start lifts the cloned 10 s
			// maximum to 20 s.
			var result = DefaultRetryOptions.Clone();
			result.StartRetryDelay = startRetryDelay;
			return result;
		}
		public static IRetryOptions Options(TimeSpan startRetryDelay, CancellationToken token) {
			var result = DefaultRetryOptions.Clone();
			result.StartRetryDelay = startRetryDelay;
			result.Token = token;
			return result;
		}

		public static IRetryOptions Description(string description) {
			var result = DefaultRetryOptions.Clone();
			result.Description = description;
			return result;
		}
		public static IRetryOptions Options(TimeSpan startRetryDelay, string description) {
			var result = DefaultRetryOptions.Clone();
			result.StartRetryDelay = startRetryDelay;
			result.Description = description;
			return result;
		}
		public static IRetryOptions Options(TimeSpan startRetryDelay, string description, CancellationToken token) {
			var result = DefaultRetryOptions.Clone();
			result.StartRetryDelay = startRetryDelay;
			result.Description = description;
			result.Token = token;
			return result;
		}

		public static IRetryOptions Options(TimeSpan startRetryDelay, TimeSpan maxRetryDelay, string description) {
			var result = DefaultRetryOptions.Clone();
			// MaxRetryDelay is assigned before StartRetryDelay, so a start above the maximum still
			// wins. For example, start 30 s and max 10 s leave both at 30 s.
			result.MaxRetryDelay = maxRetryDelay;
			result.StartRetryDelay = startRetryDelay;
			result.Description = description;
			return result;
		}

		public static IRetryOptions Options(TimeSpan startRetryDelay, TimeSpan maxRetryDelay, string description, RetryPredicateTraverseOptions retryPredicateTraverseOption, CancellationToken token, bool throwIfInTransaction = true) {
			var result = DefaultRetryOptions.Clone();
			result.MaxRetryDelay = maxRetryDelay;
			result.StartRetryDelay = startRetryDelay;
			result.Description = description;
			result.TraverseInnerExceptions = retryPredicateTraverseOption;
			result.Token = token;
			result.ThrowIfInTransaction = throwIfInTransaction;
			return result;
		}
		/// <summary>
		/// Mutable options, exposed only through the read-only IRetryOptions interface. Clone is a
		/// shallow MemberwiseClone, so a copy shares the same token source as the original.
		/// </summary>
		private class RetryOptions : IRetryOptions {
			private TimeSpan startRetryDelay;

			public TimeSpan StartRetryDelay {
				get { return startRetryDelay; }
				set {
					startRetryDelay = value;
					// This keeps MaxRetryDelay at least as large as StartRetryDelay only when the
					// start delay is set. The MaxRetryDelay setter has no such check, so the order
					// of assignments matters.
					if(MaxRetryDelay < value) {
						MaxRetryDelay = value;
					}
				}
			}

			public TimeSpan MaxRetryDelay {
				get; set;
			}

			public bool ThrowIfInTransaction {
				get; set;
			}

			public string Description {
				get; set;
			}

			public RetryPredicateTraverseOptions TraverseInnerExceptions {
				get; set;
			}

			public CancellationToken Token {
				get; set;
			}

			public RetryOptions Clone() {
				return (RetryOptions)MemberwiseClone();
			}
		}
		public enum RetryPredicateTraverseOptions {
			None,
			RetryIfAny,
			RetryIfAll,
			/// <summary>
			/// The three aliases share values with the first three names. IfAnyExceptCore therefore
			/// treats WithExceptionOrAnyInnerException exactly like RetryIfAny.
			/// </summary>
			TopLevelOnly = None, WithExceptionOrAnyInnerException = RetryIfAny, WithExceptionAndAllInnerExceptions = RetryIfAll
		}
		public interface IRetryOptions {
			TimeSpan StartRetryDelay {
				get;
			}
			TimeSpan MaxRetryDelay {
				get;
			}
			bool ThrowIfInTransaction {
				get;
			}

			string Description { get; }

			RetryPredicateTraverseOptions TraverseInnerExceptions { get; }

			CancellationToken Token { get; }
		}
	}

	public static class RetryWrapper {
		/// <summary>
		/// The proxied type comes from T; the RealProxy transparent proxy supports interfaces or
		/// MarshalByRefObject types.
		/// </summary>
		public static T Wrap<T>(T service, int retryCount, TimeSpan retryDelay, CancellationToken token) where T : class {
			if(service == null) {
				throw new ArgumentNullException(nameof(service));
			}
			return (T)new ProxyProvider(service, typeof(T), retryCount, retryDelay, token).GetTransparentProxy();
		}

		private class ProxyProvider : RealProxy, IDisposable, IRemotingTypeInfo {
			private readonly object implementation;
			private readonly int retryCount;
			private readonly TimeSpan retryDelay;
			/// <summary>
			/// Linked to the caller's token, so Dispose can cancel this proxy's retries without
			/// cancelling the caller's token.
			/// </summary>
			private readonly CancellationTokenSource tokenSource;
			private volatile bool isDisposed;

			public string TypeName {
				get {
					return GetProxiedType().FullName;
				}
				set {
					throw new NotSupportedException();
				}
			}

			public ProxyProvider(object implementation, Type proxiedType, int retryCount, TimeSpan retryDelay, CancellationToken token)
				: base(proxiedType) {
				this.implementation = implementation;
				this.retryCount = retryCount;
				// The check runs after the field is assigned; a non-positive count throws before
				// the token source is created.
				if(retryCount <= 0) {
					throw new ArgumentOutOfRangeException("retryCount");
				}
				this.retryDelay = retryDelay;
				this.tokenSource = CancellationTokenSource.CreateLinkedTokenSource(token);
			}

			/// <summary>
			/// The volatile flag makes repeated Dispose calls return early. Disposing cancels the
			/// linked token first, then disposes the wrapped implementation if it is IDisposable.
			/// </summary>
			public void Dispose() {
				if(isDisposed) {
					return;
				}
				isDisposed = true;
				tokenSource.Cancel();
				tokenSource.Dispose();
				var disposable = implementation as IDisposable;
				if(disposable != null) {
					disposable.Dispose();
				}
			}

			public bool CanCastTo(Type fromType, object o) {
				// Allows casts to any type the implementation supports, and to IDisposable or
				// object, so the proxy can be used in a using block.
				return fromType.IsAssignableFrom(implementation.GetType()) || fromType.IsAssignableFrom(typeof(IDisposable));
			}

			public override IMessage Invoke(IMessage call) {
				var methodCall = call as IMethodCallMessage;
				if(methodCall != null) {
					// Any method named Dispose, from any interface or with any overload, is
					// handled by the proxy and is not forwarded; it returns an empty void result.
					if(methodCall.MethodName == "Dispose") {
						Dispose();
						return new ReturnMessage(null, null, 0, methodCall.LogicalCallContext, methodCall);
					}
					if(isDisposed) {
						throw new ObjectDisposedException("ProxyProvider");
					}
					IMessage result = null;
					// Each call is retried up to retryCount times. The retries start at
					// retryDelay, with the 10 s default cap unless retryDelay is larger. An
					// InvalidOperationException anywhere in the chain stops retrying, because
					// IfAnyExcept applies RetryIfAll traversal. result holds the value from the
					// attempt that succeeds.
					Retry.IfAnyExcept<InvalidOperationException>(() => result = InvokeInstanceMethod(methodCall), retryCount, Retry.Options(retryDelay, tokenSource.Token));
					return result;
				}
				if(isDisposed) {
					throw new ObjectDisposedException("ProxyProvider");
				}
				// Messages that are not method calls are returned unchanged.
				return call;
			}

			private IMessage InvokeInstanceMethod(IMethodCallMessage methodCall) {
				try {
					return new ReturnMessage(methodCall.MethodBase.Invoke(implementation, methodCall.InArgs), null, 0, methodCall.LogicalCallContext, methodCall);
				} catch(TargetInvocationException e) {
					// Reflection wraps the target's exception in a TargetInvocationException.
					// Unwrapping it lets the retry predicate see the real type, for example an
					// InvalidOperationException that should stop retrying.
					throw e.InnerException ?? e;
				}
			}
		}
	}
}
