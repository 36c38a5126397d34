/*
 * Hands out one lock object per key, created on first request and shared by every later request
 * for an equal key until removed, so callers can lock each key separately.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class LockSource<TKey>
	{
		private readonly ConcurrentDictionary<TKey, object> lockObjects;

		public LockSource()
		{
			lockObjects = new ConcurrentDictionary<TKey, object>();
		}


		public LockSource(IEqualityComparer<TKey> comparer)
		{
			lockObjects = new ConcurrentDictionary<TKey, object>(comparer);
		}

		public object GetLocker(TKey key)
		{
			return lockObjects.GetOrAdd(key, _ => new object());
		}

		public void RemoveLocker(TKey key)
		{
			lockObjects.TryRemove(key, out _);
		}
	}
}
