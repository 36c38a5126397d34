/*
 * Tracks cache entries in a list sorted by a serial number taken on each add, so the lowest serial
 * is the oldest entry and eviction candidates come out in insertion order. All list access happens
 * under the lock object shared with the owning cache, while serials come from an atomic counter.
 * Touches do nothing here, and subclasses override them to reorder entries.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class SimpleCacheManager<TKey, TValue> : IConcurrentCacheManager<TKey, TValue>, IDisposable
    {
        private class DescendingLongComparator : IComparer<long>
        {
            public int Compare(long x, long y) => y.CompareTo(x);
        }

        protected class SerialCacheItem : ICacheItem<TKey, TValue>
        {
            internal SerialCacheItem(TKey key, TValue value)
            {
                Value = value;
                Key = key;
            }

            public long Serial { get; set; }
            public TValue Value { get; private set; }

            public TKey Key { get; private set; }
        }

        protected readonly SortedList<long, SerialCacheItem> SortedItemsBySerialNumber;
        protected readonly object Sync;
        private long serial = 0;

        public Func<TKey, bool> RemoveItemFromCache { get; set; }
        public Action<ICacheItem<TKey, TValue>> AddItemToCache { get; set; }

        public SimpleCacheManager(object sync)
        {
            Sync = sync ?? throw new ArgumentNullException(nameof(sync));
            SortedItemsBySerialNumber = new SortedList<long, SerialCacheItem>();
        }

        public virtual ICacheItem<TKey, TValue> CreateCacheItem(TKey key, TValue value)
        {

            return new SerialCacheItem(key, value);
        }

        public virtual void ItemAdded(ICacheItem<TKey, TValue> item)
        {
            // Serials start at 1 and are unique, so SortedList.Add never meets a duplicate key.
            var serial = Interlocked.Increment(ref this.serial);

            var cacheItem = (SerialCacheItem) item;

            cacheItem.Serial = serial;
            
            lock (Sync) SortedItemsBySerialNumber.Add(serial, cacheItem);
        }

        public virtual bool ItemRemoved(ICacheItem<TKey, TValue> item)
        {
            var cacheItem = (SerialCacheItem)item;

            lock (Sync)
            {
                // Returns false when the serial is no longer listed, for example after a touch
                // gave the item a new serial or after it was already removed.
                return SortedItemsBySerialNumber.Remove(cacheItem.Serial);
            }
        }

        public virtual void ItemTouch(ICacheItem<TKey, TValue> item)
        {
        }

        public virtual IEnumerable<ICacheItem<TKey, TValue>> GetMostSuitableItemToRemove(int count)
        {
            // The result is copied into a list under the lock, so the caller can remove entries
            // while iterating without changing the collection being enumerated.
            var list = new List<ICacheItem<TKey, TValue>>(count);

            lock (Sync)
            {
                // Ascending serial order yields the oldest entries first, up to count of them.
                IEnumerable<SerialCacheItem> oldest = SortedItemsBySerialNumber.Select(serialCacheItem => serialCacheItem.Value)
                                                                                .Take(count);

                list.AddRange(oldest);
            }

            return list;
        }

        public virtual void Dispose()
        {
        }
    }
}
