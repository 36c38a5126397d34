/*
 * Holds a per-thread flag; while it is set, Retry's SQL deadlock predicate declines to retry.
 */
namespace BelraRia.EDiscovery.Common.Workflow {
	public class TransactionRetryBound {
		[System.ThreadStatic]
		private static bool _isInTransaction;

		public static bool IsInTransaction {
			get { return _isInTransaction; }
			set { _isInTransaction = value; }
		}
	}
}
