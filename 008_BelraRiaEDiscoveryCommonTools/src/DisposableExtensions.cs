/*
 * Disposes an object without letting any exception escape; a null object is ignored, and a thrown
 * exception goes to the optional callback together with the object.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class DisposableExtensions
	{
		public static void DisposeSafe<T>(this T disposable, Action<T, Exception> onException = null)
			where T : class, IDisposable
		{
			if (disposable == null)
			{
				return;
			}
			try
			{
				disposable.Dispose();
			}
			catch (Exception ex)
			{
				onException?.Invoke(disposable, ex);
			}
		}
	}
}
