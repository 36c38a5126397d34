using System;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Event that, once set, stays signaled for good and frees its wait handle; later waits return
	/// true at once.
	/// </summary>
	public class OnceSignaledEvent
	{
		private ManualResetEvent manualResetEvent;
		private readonly object lockObject = new object();

		public OnceSignaledEvent(bool initialState = false)
		{
			manualResetEvent = new ManualResetEvent(initialState);
		}

		public void Set()
		{
			var resetEvent = manualResetEvent;
			if (resetEvent == null)
			{
				return;
			}

			try
			{
				resetEvent.Set();
			}
			catch (ObjectDisposedException)
			{
			}

			// The handle is disposed and cleared under the lock, so a waiter inside Wait never
			// sees it disposed mid-call.
			lock (lockObject)
			{
				manualResetEvent?.Dispose();
				manualResetEvent = null;
			}
		}

		public bool Wait()
		{
			return Wait(Timeout.InfiniteTimeSpan);
		}

		public bool Wait(TimeSpan timeout)
		{
			// Waiting holds the lock, so a concurrent Set cannot dispose the handle until the wait
			// times out or returns.
			lock (lockObject)
			{
				if (manualResetEvent == null)
				{
					return true;
				}

				return manualResetEvent.WaitOne(timeout);
			}
		}
	}
}
