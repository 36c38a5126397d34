// Stands in for the Amib.Threading (SmartThreadPool) library: the result handle of a queued work
// item, with only the member its callers use.
using System;

namespace Amib.Threading
{
	/// <summary>
	/// Result of a work item run on the pool.
	/// </summary>
	public interface IWorkItemResult<TResult>
	{
		/// <summary>
		/// Waits for the work item and returns its result; an exception the work item threw is
		/// handed back in <paramref name="e"/> instead of being thrown, and the result is then default.
		/// </summary>
		TResult GetResult(out Exception e);
	}
}
