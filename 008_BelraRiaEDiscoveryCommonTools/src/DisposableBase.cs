/*
 * Gives derived types one-time disposal: an explicit Dispose runs the derived DisposeOverride once
 * and suppresses the finalizer, while finalization only marks the object disposed.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
	public abstract class DisposableBase : IDisposable
	{
		private volatile bool isDisposed;
		protected bool IsDisposed => isDisposed;

		protected DisposableBase()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			if (isDisposed)
				return;

			isDisposed = true;

			if (disposing)
			{
				DisposeOverride();
			}
		}

		protected abstract void DisposeOverride();

		~DisposableBase()
		{
			// Passes false so the managed cleanup in DisposeOverride is skipped.
			Dispose(false);
		}

		protected void AssertNotDisposed()
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}
	}
}
