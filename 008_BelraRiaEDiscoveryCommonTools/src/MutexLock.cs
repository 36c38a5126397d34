/*
 * Holds a machine-wide named mutex for the life of the object: the constructor waits for ownership
 * or throws TimeoutException, and Dispose releases it.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class MutexLock : IDisposable
	{
		bool hasHandle = false;
		Mutex mutex;

		void InitMutex(string mutexIdentificator)
		{
			// Doubled braces are literal, so identifier abc gives Global\{abc}.
			string mutexId = $"Global\\{{{mutexIdentificator}}}";
			mutex = new Mutex(false, mutexId);

			// Everyone gets full control so that processes under other accounts can open the same
			// mutex.
			var allowEveryoneRule =
				new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
					MutexRights.FullControl, AccessControlType.Allow);
			var securitySettings = new MutexSecurity();
			securitySettings.AddAccessRule(allowEveryoneRule);
			mutex.SetAccessControl(securitySettings);
		}

		public MutexLock(int timeOut, string mutexIdentificator)
		{
			InitMutex(mutexIdentificator);
			try
			{
				if (timeOut < 0)
					hasHandle = mutex.WaitOne(Timeout.Infinite, false);
				else
					hasHandle = mutex.WaitOne(timeOut, false);

				// The caller gets no object to dispose, so the handle is closed before throwing.
				if (hasHandle == false)
				{
					mutex.Dispose();
					throw new TimeoutException("Timeout waiting for exclusive access on SingleInstance");
				}
			}
			catch (AbandonedMutexException)
			{
				// A previous owner exited without releasing the mutex; the wait still grants
				// ownership.
				hasHandle = true;
			}
		}

		public void Dispose()
		{
			if (mutex != null)
			{
				// Only an owned mutex may be released.
				if (hasHandle)
					mutex.ReleaseMutex();
				mutex.Dispose();
			}
		}
	}
}
