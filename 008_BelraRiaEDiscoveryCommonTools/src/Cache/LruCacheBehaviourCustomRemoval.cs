/*
 * Produces LRU managers of the removal-check kind and hands them the expiration time and the
 * stored removal check. The check is kept under its own type parameter and is cast to the cache's
 * value type at run time each time a manager is created.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;

    public class LruCacheBehaviourCustomRemoval<TValueToCheck> : LruCacheBehaviour
    {
       private readonly ICacheItemRemoval<TValueToCheck> cacheItemRemovalCheck;

        public LruCacheBehaviourCustomRemoval(TimeSpan expirationTime, ICacheItemRemoval<TValueToCheck> cacheItemRemovalCheck) : base(expirationTime)
        {
            this.cacheItemRemovalCheck = cacheItemRemovalCheck;
        }

        public override IConcurrentCacheManager<TKey, TValue> CreateManager<TKey, TValue>(object sync)
        {
            return new LruCacheManagerWithRemovalCheck<TKey, TValue>(sync, ExpirationTime, (ICacheItemRemoval<TValue>) cacheItemRemovalCheck);
        }
    }
}
