namespace BelraRia.EDiscovery.Common.Tools.Cache
{
    /// <summary>
    /// Lets the owner of cached values veto their removal and release them once removed.
    /// </summary>
    public interface ICacheItemRemoval<T>
    {
        bool CanBeRemoved(T value);

        void Cleanup(T value);
    }
}
