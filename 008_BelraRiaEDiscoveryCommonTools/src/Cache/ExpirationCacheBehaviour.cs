/*
 * Supplies each cache with an ExpirationCacheManager built from the shared lock object and the
 * expiration time fixed at construction.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;

    public class ExpirationCacheBehaviour : IConcurrentCacheBehaviour
    {
         private readonly TimeSpan expirationTime;

        public ExpirationCacheBehaviour(TimeSpan expirationTime)
        {
            this.expirationTime = expirationTime;
        }

        public IConcurrentCacheManager<TKey, TValue> CreateManager<TKey, TValue>(object sync)
        {
            return new ExpirationCacheManager<TKey, TValue>(sync, expirationTime);
        }
    }
}
