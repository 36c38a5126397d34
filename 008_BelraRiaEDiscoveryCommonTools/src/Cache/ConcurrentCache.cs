using System;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools.Cache
{
	/// <summary>
	/// Stores nothing: every lookup misses, and GetOrAdd calls the factory on every call.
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
		/// Reading an item triggers no bookkeeping, unlike LruCacheManagerWithRemovalCheck, which
		/// re-adds the item on each touch.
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
		/// Walks items in serial-number order and skips those that may not be removed, so it can
		/// return fewer than count. A negative count throws when the list is created.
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

				// The result is copied while the lock is held, so the caller gets a snapshot.
				itemsToRemove.AddRange(itemsToRemoveEnumerable);
			}

			return itemsToRemove;
		}

		public override void ItemTouch(ICacheItem<TKey, TValue> item)
		{
			lock (this.Sync)
			{
				// Calls base.ItemRemoved, so Cleanup does not run on a touch. The item is re-added
				// only if it was present, which gives it a new position.
				if (base.ItemRemoved(item))
					this.ItemAdded(item);
			}
		}

		public override bool ItemRemoved(ICacheItem<TKey, TValue> item)
		{
			var removed = base.ItemRemoved(item);
			// Cleanup runs even when the base reports that nothing was removed.
			this.cacheItemRemoval.Cleanup(item.Value);
			return removed;
		}
	}
}
