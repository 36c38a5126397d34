/*
 * Runs a callback while holding the monitors of several objects, entering them in the order given,
 * and releases every monitor it entered however the call ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using BelraRia.EDiscovery.Common.Constants;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class Locker
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(Locker));
		public static TR LockWithTimeout<T, TR>(Func<TR> lockAcquired, Func<Exception> exceptionProvider, TimeSpan timeout, params T[] lockObjects)
			where T : class
		{
			var locked = new List<T>(lockObjects.Length);

			try
			{
				foreach (var lockObject in lockObjects)
				{
					bool lockTaken = false;
					Monitor.TryEnter(lockObject, timeout, ref lockTaken);
					if (!lockTaken)
					{
						throw exceptionProvider();
					}

					// Recorded only after entry succeeds, so the finally block exits exactly the
					// monitors this thread took.
					locked.Add(lockObject);
				}

				return lockAcquired();
			}
			finally
			{
				foreach (var k in locked)
				{
					Monitor.Exit(k);
				}
			}
		}
	}
}
