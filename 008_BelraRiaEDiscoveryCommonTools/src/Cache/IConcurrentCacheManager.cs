namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps a cache's bookkeeping (order, expiration) and decides which entries leave it; the
    /// cache calls it on every add, read and removal.
    /// </summary>
    public interface IConcurrentCacheManager<TKey, TValue>
    {
        /// <summary>
        /// Set by the cache; the manager calls it to remove an entry on its own, e.g. on expiry.
        /// </summary>
        Func<TKey, bool> RemoveItemFromCache { get; set; }

        ICacheItem<TKey, TValue> CreateCacheItem(TKey key, TValue value);

        void ItemAdded(ICacheItem<TKey, TValue> item);

        /// <summary>
        /// Returns false when the item was not tracked (already removed).
        /// </summary>
        bool ItemRemoved(ICacheItem<TKey, TValue> item);

        void ItemTouch(ICacheItem<TKey, TValue> item);

        /// <summary>
        /// Up to count items, the most suitable to remove first.
        /// </summary>
        IEnumerable<ICacheItem<TKey, TValue>> GetMostSuitableItemToRemove(int count);
    }
}
