/*
 * Gives each cache a SimpleCacheManager, which evicts in insertion order and has no expiry.
 */
namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    public class SimpleCacheBehaviour : IConcurrentCacheBehaviour
    {
        public static readonly SimpleCacheBehaviour Instance = new SimpleCacheBehaviour();
        
        public IConcurrentCacheManager<TKey, TValue> CreateManager<TKey, TValue>(object sync)
        {
            return new SimpleCacheManager<TKey, TValue>(sync);
        }
    }
}
