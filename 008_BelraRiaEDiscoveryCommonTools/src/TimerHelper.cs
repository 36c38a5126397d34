using System;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class TimerHelper
	{
		/// <summary>
		/// Runs the action on a pool thread after dueTime and then every period, until the
		/// returned timer is disposed.
		/// </summary>
		public static IDisposable SetTimer(Action action, TimeSpan dueTime, TimeSpan period)
		{
			return new Timer(_ => action(), null, dueTime, period);
		}
	}
}
