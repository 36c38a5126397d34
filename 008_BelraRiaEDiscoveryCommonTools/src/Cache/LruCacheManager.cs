/*
 * Expires cache entries that go unused for a set time and orders eviction least recently used
 * first. Each add or touch gives an entry a new serial and a new expiration time, so the
 * serial-ordered list runs from least to most recently used, with expirations rising along it. A
 * one-shot timer scans the list from the oldest end, stops at the first unexpired entry, removes
 * each expired entry through the cache's callback and then restarts itself.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Timers;

    using log4net;

    /// <summary>
    /// LRU cache manager
    /// </summary>
    public class LruCacheManager<TKey, TValue> : SimpleCacheManager<TKey, TValue>
    {
        protected class ExpirationCacheItem : SerialCacheItem
        {
            public DateTime ExpirationTime { get; set; }

            public ExpirationCacheItem(TKey key, TValue value) : base(key, value)
            {
            }
        }

         private static readonly ILog Logger = LogManager.GetLogger(typeof(LruCacheManager<TKey, TValue>));

        private readonly Timer   cleaningExpirationTimer;
        private readonly TimeSpan expirationTimeout;

        public LruCacheManager(object sync, TimeSpan expirationTimeout) : base(sync)
        {
            this.expirationTimeout = expirationTimeout;

            // Sweeps run about twenty times per timeout, and never more often than every 100 ms.
            // For one hour that is 3,600,000 / 20 = 180,000 ms; for one second the 50 ms result is
            // raised to 100.
            var timerIterval = Math.Max(100, expirationTimeout.TotalMilliseconds / 20);

            // With AutoReset off, the handler restarts the timer itself, so sweeps never overlap.
            cleaningExpirationTimer           = new Timer(timerIterval) { AutoReset = false };
            cleaningExpirationTimer.Elapsed += CleanTimerHandler;
            cleaningExpirationTimer.Start();
        }

        /// <summary>
        /// Hook that lets a subclass keep an entry out of the expiry sweep; the base allows every
        /// entry.
        /// </summary>
        protected virtual bool CanBeRemoved(ICacheItem<TKey, TValue> item)
        {
            return true;
        }

        private IEnumerable<ICacheItem<TKey, TValue>> GetExpiredItems()
        {
            var result = new List<ICacheItem<TKey, TValue>>();

            var time = DateTime.Now;

            lock (Sync)
            {
                for (int index = 0; index < SortedItemsBySerialNumber.Count; index++)
                {
                    var item = (ExpirationCacheItem)SortedItemsBySerialNumber.Values[index];
                    // Expirations rise with serial, so the first unexpired entry ends the scan.
                    if (item.ExpirationTime >= time) break;

                    // A blocked item is skipped, so later expired items still go in this sweep.
                    if (!CanBeRemoved(item)) continue;

                    result.Add(item);
                }
            }

            // Removal runs after this scan; the handler checks each item again before removing it.
            return result;
        }


        private DateTime GetNewExpirationTime() => DateTime.Now.Add(expirationTimeout);

        public override ICacheItem<TKey, TValue> CreateCacheItem(TKey key, TValue value)
        {
            return new ExpirationCacheItem(key, value);
        }

        public override void ItemAdded(ICacheItem<TKey, TValue> item)
        {
            var lruItem = (ExpirationCacheItem)item;
            lruItem.ExpirationTime = GetNewExpirationTime();

            base.ItemAdded(lruItem);
        }

        public override void ItemTouch(ICacheItem<TKey, TValue> item)
        {
            lock (Sync)
            {
                // Re-adding only a still-tracked item keeps a touch from reviving an entry that
                // was already removed, and the lock makes removal and re-add one step.
                if (ItemRemoved(item))
                {
                    ItemAdded(item);
                }
            }
        }


        private void CleanTimerHandler(object sender, ElapsedEventArgs e)
        {
            try
            {
                foreach (ExpirationCacheItem expiredItem in GetExpiredItems())
                {
                    // Checked again under the lock, so an item touched or replaced since the scan
                    // stays.
                    lock (Sync)
                    {
                        if (expiredItem.ExpirationTime < DateTime.Now && SortedItemsBySerialNumber.ContainsKey(expiredItem.Serial))
                        {
                            // Goes through the cache's Remove, which calls ItemRemoved here; a
                            // held entry is only marked deleted and leaves on its last release.
                            RemoveItemFromCache(expiredItem.Key);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            finally
            {
                // Runs even after an error, so sweeping continues.
                cleaningExpirationTimer.Start();
            }
        }

        public override void Dispose()
        {
            cleaningExpirationTimer.Dispose();
        }
    }
}
