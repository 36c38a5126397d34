namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    /// <summary>
    /// One cached entry as a manager tracks it.
    /// </summary>
    public interface ICacheItem<TKey, TValue>
    {
        TKey Key { get; }

        TValue Value { get; }
    }
}
