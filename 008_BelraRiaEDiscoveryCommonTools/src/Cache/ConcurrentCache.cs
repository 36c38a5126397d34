/*
 * A thread-safe key/value cache stores values in a ConcurrentDictionary, wrapped in items that a
 * manager creates. The manager comes from a behaviour, shares the cache's lock and is told of each
 * successful add, hit and removal. It also chooses which items to drop when a capacity above 0 is
 * exceeded, and removes items itself through Remove. A null-object subclass stores nothing. Two
 * LruCacheManager variants either ignore touches or consult a removal check before trimming and
 * clean up removed values.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools.Cache
{
	/// <summary>
	/// Thread-safe cache whose manager, made by the behaviour, orders and expires the entries;
	/// reads touch an entry, and a capacity above 0 trims the most suitable entries to fit.
	/// </summary>
	public class ConcurrentCache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// Items the manager created are stored here, so the same item object goes back to the
		/// manager on touch and removal.
		/// </summary>
		private readonly ConcurrentDictionary<TKey, ICacheItem<TKey, TValue>> cache = new ConcurrentDictionary<TKey, ICacheItem<TKey, TValue>>();
		private readonly IConcurrentCacheManager<TKey, TValue> manager;
		private readonly object sync = new object();
		private int capacity;

		/// <summary>
		/// For derived caches that keep no entries.
		/// </summary>
		protected ConcurrentCache()
		{
		}

		public ConcurrentCache(IConcurrentCacheBehaviour behaviour, int capacity = 0)
		{
			// The manager shares the lock, and its timer removes expired entries through Remove.
			manager = behaviour.CreateManager<TKey, TValue>(sync);
			manager.RemoveItemFromCache = Remove;
			// Set through the property so CheckOverflow runs; on the empty new cache it returns at
			// once, but lowering Capacity later trims straight away.
			Capacity = capacity;
		}

		public virtual int Size => cache.Count;

		public virtual int Capacity
		{
			get => capacity;
			set
			{
				capacity = value;
				CheckOverflow();
			}
		}

		public virtual bool TryAdd(TKey key, TValue value)
		{
			// An item is created even when the key exists; on failure it is discarded without the
			// manager hearing of it.
			var item = manager.CreateCacheItem(key, value);
			if (!cache.TryAdd(key, item))
			{
				return false;
			}

			// Registered before CheckOverflow so the manager's ordering includes the new item when
			// trimming.
			manager.ItemAdded(item);
			CheckOverflow();
			return true;
		}

		public virtual void AddOrUpdate(TKey key, TValue value)
		{
			var item = manager.CreateCacheItem(key, value);
			lock (sync)
			{
				// The replaced item leaves the manager, so only the new one can expire the key.
				if (cache.TryGetValue(key, out var oldItem))
				{
					manager.ItemRemoved(oldItem);
				}

				cache[key] = item;
				manager.ItemAdded(item);
			}

			// Runs outside the lock, so other threads may add or remove between the update and the
			// trim.
			CheckOverflow();
		}

		public virtual bool TryGetValue(TKey key, out TValue value)
		{
			if (cache.TryGetValue(key, out var item))
			{
				value = item.Value;
				// Only a hit touches the entry; a miss tells the manager nothing.
				manager.ItemTouch(item);
				return true;
			}

			value = default;
			return false;
		}

		public virtual bool TryRemove(TKey key, out TValue value)
		{
			// Only the thread whose dictionary removal succeeds reports ItemRemoved, so a key
			// removed twice concurrently is reported once.
			if (cache.TryRemove(key, out var item))
			{
				value = item.Value;
				manager.ItemRemoved(item);
				return true;
			}

			value = default;
			return false;
		}

		/// <summary>
		/// The manager's expiry and CheckOverflow both remove through this method, so an override
		/// of TryRemove changes both paths.
		/// </summary>
		public virtual bool Remove(TKey key) => TryRemove(key, out _);

		public virtual TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
		{
			// Racing threads may each run the factory, but one item is stored; only the call whose
			// item was stored registers it as added, the others touch it.
			ICacheItem<TKey, TValue> addedItem = null;
			// addedItem is a local of this call, so another thread's stored item never matches it;
			// if the factory throws, nothing is stored or registered.
			var item = cache.GetOrAdd(key, k => addedItem = manager.CreateCacheItem(k, valueFactory(k)));

			if (ReferenceEquals(item, addedItem))
			{
				manager.ItemAdded(item);
				CheckOverflow();
			}
			else
			{
				manager.ItemTouch(item);
			}

			return item.Value;
		}

		/// <summary>
		/// Reads through Keys, Values and enumeration do not touch entries, so they never change
		/// the manager's order.
		/// </summary>
		public virtual ICollection<TKey> Keys => cache.Keys;

		public virtual IEnumerable<TValue> Values => cache.Values.Select(i => i.Value);

		public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => cache.Select(i => new KeyValuePair<TKey, TValue>(i.Key, i.Value.Value)).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Removes entries from the manager's most suitable first until the capacity is met; a
		/// capacity of 0 means no limit.
		/// </summary>
		private void CheckOverflow()
		{
			if (Capacity == 0 || cache.Count <= Capacity) return;

			// Example: capacity 3 and 5 entries ask the manager for 2 items. If it returns fewer,
			// the cache stays above capacity.
			foreach (var item in manager.GetMostSuitableItemToRemove(cache.Count - Capacity))
			{
				Remove(item.Key);

				// Stops early because other threads may have removed entries meanwhile.
				if (cache.Count <= Capacity) return;
			}
		}
	}

	/// <summary>
	/// Built with the protected constructor, so there is no manager; each member is overridden so
	/// none reaches the base code.
	/// </summary>
	public class DummyConcurrentCache<TKey, TValue> : ConcurrentCache<TKey, TValue>
	{
		public override int Size => 0;
		public override int Capacity
		{
			get => 0;
			set { }
		}

		public override bool TryAdd(TKey key, TValue value) => false;

		public override void AddOrUpdate(TKey key, TValue value) { }

		public override bool TryGetValue(TKey key, out TValue value)
		{
			value = default;
			return false;
		}

		public override bool TryRemove(TKey key, out TValue value)
		{
			value = default;
			return false;
		}

		public override bool Remove(TKey key) => false;

		/// <summary>
		/// The factory runs on every call and its result is not kept.
		/// </summary>
		public override TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) => valueFactory(key); //NOSONAR
		
		public override ICollection<TKey> Keys => Enumerable.Empty<TKey>().ToReadOnlyCollection();
		public override IEnumerable<TValue> Values => Enumerable.Empty<TValue>();
		
		public override IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
	}

	public class ExpirationCacheManager<TKey, TValue> : LruCacheManager<TKey, TValue>
	{
		public ExpirationCacheManager(object syncRoot, TimeSpan expirationTime) : base(syncRoot, expirationTime)
		{
		}

		/// <summary>
		/// Touches are ignored, so a read never changes an entry's position from when it was added.
		/// </summary>
		public override void ItemTouch(ICacheItem<TKey, TValue> item)
		{
		}
	}

	public class LruCacheManagerWithRemovalCheck<TKey, TValue> : LruCacheManager<TKey, TValue>
	{
		private readonly ICacheItemRemoval<TValue> cacheItemRemoval;

		public LruCacheManagerWithRemovalCheck(object sync,
											   TimeSpan expirationTimeout,
											   ICacheItemRemoval<TValue> cacheItemRemoval)
			: base(sync, expirationTimeout)
		{
			this.cacheItemRemoval = cacheItemRemoval;
		}

		protected override bool CanBeRemoved(ICacheItem<TKey, TValue> item)
		{
			return this.cacheItemRemoval.CanBeRemoved(item.Value);
		}

		/// <summary>
		/// Walks SortedItemsBySerialNumber in its order, skips items the removal check refuses and
		/// takes up to count. The result is copied into a list under the lock, so the caller
		/// removes items without holding Sync.
		/// </summary>
		public override IEnumerable<ICacheItem<TKey, TValue>> GetMostSuitableItemToRemove(int count)
		{
			var itemsToRemove = new List<ICacheItem<TKey, TValue>>(count);

			lock (this.Sync)
			{
				var itemsToRemoveEnumerable = this.SortedItemsBySerialNumber
					.Select(serialCacheItem => serialCacheItem.Value)
					.Where(this.CanBeRemoved)
					.Take(count);

				itemsToRemove.AddRange(itemsToRemoveEnumerable);
			}

			return itemsToRemove;
		}

		public override void ItemTouch(ICacheItem<TKey, TValue> item)
		{
			lock (this.Sync)
			{
				// Calls the base ItemRemoved rather than the override, so a touch does not run
				// Cleanup. The item is re-added only if it was still registered.
				if (base.ItemRemoved(item))
					this.ItemAdded(item);
			}
		}

		public override bool ItemRemoved(ICacheItem<TKey, TValue> item)
		{
			var removed = base.ItemRemoved(item);
			// Cleanup runs whether or not the base reported the item as removed.
			this.cacheItemRemoval.Cleanup(item.Value);
			return removed;
		}
	}
}
