namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    /// <summary>
    /// Creates the manager a cache uses; sync is the cache's lock, shared with the manager.
    /// </summary>
    public interface IConcurrentCacheBehaviour
    {
        IConcurrentCacheManager<TKey, TValue> CreateManager<TKey, TValue>(object sync);
    }
}
