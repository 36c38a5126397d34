/*
 * Keeps a thread-safe keyed cache whose entries callers can pin with holds, while a manager made
 * by the supplied behaviour tracks entry order and picks eviction candidates. Adds go into the
 * dictionary and then to the manager, and reads and holds touch the entry in the manager. A
 * removal marks the entry deleted and drops it only once no hold remains, so a pinned entry leaves
 * on its last release. The manager shares the cache's lock object and calls back into Remove, for
 * example when its own timer expires entries. When the size grows or a hold ends, entries beyond
 * Capacity are evicted in the manager's order, skipping held ones.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using Microsoft.VisualBasic;

    public class ConcurrentHoldCache<TKey,TValue>
    {
        /// <summary>
        /// Wraps a manager item with a hold count and a deleted flag; this state is guarded by
        /// locking the wrapped item.
        /// </summary>
        private class CacheHoldItem
        {
                private bool isDeleted;
                private int refCount;

                public CacheHoldItem(ICacheItem<TKey, TValue> item)
                {
                    Item = item;
                }

                public ICacheItem<TKey, TValue> Item { get; private set; }

                /// <summary>
                /// Drops one hold and reports whether none remain; with no holds it also returns
                /// true, so the count never goes below zero.
                /// </summary>
                public bool ReleaseHold()
                {
                    lock (Item)
                    {
                        if (refCount > 0)
                        {
                            refCount--;

                            return refCount == 0;
                        }

                        return true;
                    }
                }

                /// <summary>
                /// Refuses a new hold only when the entry is deleted and unheld; an entry marked
                /// deleted while still held can gain more holds.
                /// </summary>
                public bool HoldItem()
                {
                    lock (Item)
                    {
                        if (CanBeDeleted)
                        {
                            return false;
                        }

                        refCount++;

                        return true;
                    }
                }

                /// <summary>
                /// Marks the entry deleted for good and reports whether it is unheld and can leave
                /// the dictionary now; when it is held, a later ReleaseHold finishes the removal.
                /// </summary>
                public bool Remove()
                {
                    lock (Item)
                    {
                        isDeleted = true;

                        return refCount <= 0;
                    }
                }

                public bool IsHeld
                {
                    get
                    {
                        lock (Item)
                        {
                            return refCount > 0;
                        }
                    }
                }

                public bool CanBeDeleted
                {
                    get
                    {
                        lock (Item)
                        {
                            return isDeleted && refCount == 0;
                        }
                    }
                }
            }

        private readonly IConcurrentCacheManager<TKey, TValue> manager;
        private readonly ConcurrentDictionary<TKey, CacheHoldItem> cache;
        private readonly Action<TValue> onItemRemoved;
        /// <summary>
        /// Zero means no limit, and CheckOverflow returns at once for it.
        /// </summary>
        private int capacity;

        private readonly object sync = new object();

        public ConcurrentHoldCache(IConcurrentCacheBehaviour behaviour, int capacity = 0)
        {
            cache = new ConcurrentDictionary<TKey, CacheHoldItem>();
            // Set before the manager exists; with the dictionary still empty, CheckOverflow stops
            // at its count check for a zero or positive capacity and never reaches the manager.
            Capacity = capacity;

            manager = behaviour.CreateManager<TKey, TValue>(sync);
            // Lets the manager evict entries through this cache's Remove, which keeps the
            // dictionary and the manager's records in step.
            manager.RemoveItemFromCache = Remove;
        }

        public ConcurrentHoldCache(IConcurrentCacheBehaviour behaviour, Action<TValue> onItemRemoved, int capacity = 0)
            : this(behaviour, capacity)
        {
            this.onItemRemoved = onItemRemoved;
        }

        public int Size => cache.Count;

        public int Capacity
        {
            get => capacity;
            set
            {
                capacity = value;

                CheckOverflow();
            }
        }

        public bool TryAdd(TKey key, TValue value)
        {
            var item         = manager.CreateCacheItem(key, value);
            // The manager item is created before the insert; if the key already exists it is
            // discarded and the manager never records it.
            var added = cache.TryAdd(key, new CacheHoldItem(item));
            if (added)
            {
                manager.ItemAdded(item);

                CheckOverflow();
            }

            return added;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (cache.TryGetValue(key, out var holder))
            {
                value = holder.Item.Value;
                // Tells the manager the entry was used; under LRU this renews its expiration and
                // moves it to the newest end.
                manager.ItemTouch(holder.Item);

                return true;
            }

            value = default(TValue);

            return false;
        }

        public virtual bool TryRemove(TKey key, out TValue value)
        {
            if (cache.TryGetValue(key, out var holder))
            {
                // Removal is two-phase: a held entry stays in the dictionary marked deleted and
                // this returns false; ReleaseHold later sees CanBeDeleted and removes it.
                if (holder.Remove())
                {
                    if (cache.TryRemove(key, out holder))
                    {
                        value = holder.Item.Value;
                        manager.ItemRemoved(holder.Item);

                        if (onItemRemoved != null) onItemRemoved(value);

                        return true;
                    }
                }
            }

            value = default(TValue);

            return false;
        }

        public bool HoldItem(TKey key)
        {
            if (cache.TryGetValue(key, out var holder))
            {
                // A hold counts as a use, so the entry is touched even when the hold is refused.
                manager.ItemTouch(holder.Item);

                return holder.HoldItem();
            }

            return false;
        }

        public void ReleaseHold(TKey key)
        {
            if (cache.TryGetValue(key, out var holder))
            {
                var emptyHold = holder.ReleaseHold();

                // Checked after the release so that the last hold on a deleted entry completes its
                // deferred removal.
                if (holder.CanBeDeleted)
                {
                    Remove(key);
                }
                else if (emptyHold)
                {
                    // A newly unpinned entry may be one that CheckOverflow had to skip, so the
                    // limit is enforced again.
                    CheckOverflow();
                }
            }
        }

        public virtual bool Remove(TKey key)
        {
            return TryRemove(key, out _);
        }

        public TValue GetOrAdd(TKey key, [InstantHandle] Func<TKey, TValue> valueFactory)
        {
            // ConcurrentDictionary may run the factory more than once under contention but stores
            // one result; this captures the item built by this call's factory.
            ICacheItem<TKey, TValue> addedItem = null;

            var item = cache.GetOrAdd(key, k =>
            {
                var value = valueFactory(key);
                var itm   = manager.CreateCacheItem(key, value);

                addedItem               = itm;

                return new CacheHoldItem(itm);
            });

            // The item is recorded as added only when this call's item won; otherwise the stored
            // entry is touched, and an item from a losing factory run never reaches the manager.
            if (ReferenceEquals(item.Item, addedItem))
            {
                manager.ItemAdded(addedItem);
            }
            else
            {
                manager.ItemTouch(item.Item);
            }

            CheckOverflow();

            return item.Item.Value;
        }

        public void Clear()
        {
            // Marks every entry deleted; unheld ones are removed here and held ones leave on their
            // last release.
            foreach (var item in cache.Values.Where(i => i.Remove()))
            {
               Remove(item.Item.Key);
            }
        }

        public ICollection<TKey> Keys => cache.Keys;

        /// <summary>
        /// Built lazily from the live dictionary, so enumeration reflects concurrent changes.
        /// </summary>
        public IEnumerable<KeyValuePair<TKey, TValue>> Items => cache.Values.Select(i => new KeyValuePair<TKey, TValue>(i.Item.Key, i.Item.Value));

        protected virtual void CheckOverflow()
        {
            if (Capacity == 0) return;

            if (cache.Count <= Capacity) return;

            // Removing active cashed key creates memory leaks because the value 
            // stored there will never be disposed
            foreach (var item in manager.GetMostSuitableItemToRemove(cache.Count))
            {
                // Asking for cache.Count candidates yields every tracked entry in removal order.
                // Example: with capacity 3 and four entries, the oldest held, the oldest is
                // skipped, the second oldest is removed, and the loop stops at three.
                if (cache.TryGetValue(item.Key, out var holder) && holder.IsHeld) continue;

                Remove(item.Key);

                // Stops as soon as the limit is met, so only the surplus is evicted.
                if (cache.Count <= Capacity) return;
            }
        }
    }
}
