/*
 * Supplies each cache with an LruCacheManager that shares the cache's lock object and a fixed
 * expiration time, so entries are evicted least recently used first and expire after going unused
 * that long. The static presets cover one hour, one day, one week and thirty days.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    using System;

    public class LruCacheBehaviour : IConcurrentCacheBehaviour
    {
        public static readonly LruCacheBehaviour OneHourExpiration   = new LruCacheBehaviour(TimeSpan.FromHours(1));
        public static readonly LruCacheBehaviour OneDayExpiration    = new LruCacheBehaviour(TimeSpan.FromDays(1));
        public static readonly LruCacheBehaviour OneWeekExpiration   = new LruCacheBehaviour(TimeSpan.FromDays(7));
        public static readonly LruCacheBehaviour OneMonthExpiration  = new LruCacheBehaviour(TimeSpan.FromDays(30));
        protected readonly    TimeSpan           ExpirationTime;

        public LruCacheBehaviour(TimeSpan expirationTime)
        {
            ExpirationTime = expirationTime;
        }

        public virtual IConcurrentCacheManager<TKey, TValue> CreateManager<TKey, TValue>(object sync)
        {
            return new LruCacheManager<TKey, TValue>(sync, ExpirationTime);
        }
    }
}
