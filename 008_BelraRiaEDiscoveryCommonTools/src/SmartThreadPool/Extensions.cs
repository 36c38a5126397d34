/*
 * Gets a SmartThreadPool work item's result and rethrows any exception that work item raised
 * instead of returning a default value.
 */
using System;
using Amib.Threading;

namespace BelraRia.EDiscovery.Common.Tools.SmartThreadPool
{
	public static class Extensions
	{
		public static TResult GetResultOrRethrowInnerException<TResult>(this IWorkItemResult<TResult> workItemResult)
		{
			Exception exception;
			TResult result = workItemResult.GetResult(out exception);
			if (exception != null)
			{
				throw exception;
			}
			return result;
		}
	}
}
