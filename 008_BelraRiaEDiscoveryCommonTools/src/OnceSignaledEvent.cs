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

			// The handle is disposed and cleared under the lock; a waiter that finds it disposed
			// counts the event as set.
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
			// Waiters do not take the lock, so each one keeps its own timeout; Set disposes the
			// handle only after signalling it.
			var resetEvent = manualResetEvent;
			if (resetEvent == null)
			{
				return true;
			}

			try
			{
				return resetEvent.WaitOne(timeout);
			}
			catch (ObjectDisposedException)
			{
				return true;
			}
		}
	}
}
