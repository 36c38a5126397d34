using System;
using System.Linq;
using System.Threading.Tasks;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class ExecutionHelper
	{
		/// <summary>
		/// Waits for a task that is expected to end through cancellation: a cancelled ending is
		/// swallowed, any other failure is thrown.
		/// </summary>
		public static void WaitCancelled(Task task)
		{
			try
			{
				task.Wait();
			}
			catch (AggregateException ex) when (ex.Flatten().InnerExceptions.All(e => e is OperationCanceledException))
			{
			}
		}
	}
}
