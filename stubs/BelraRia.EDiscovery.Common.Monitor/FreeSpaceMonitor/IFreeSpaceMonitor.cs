// Stand-in for the platform's free-space monitor interfaces (Common.Monitor.FreeSpaceMonitor).
using System;

namespace BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor
{
    public enum FreeSpaceLevel
    {
        Normal,
        /// <summary>
        /// Space is getting low.
        /// </summary>
        Supervision,
        /// <summary>
        /// Too little space to go on.
        /// </summary>
        Critical
    }

    public interface IFreeSpaceMonitor
    {
        /// <summary>
        /// Starts watching the free space of the drive holding path. The callback, when given, is
        /// called with the path and the new level each time the level changes; disposing the
        /// returned info stops the watch.
        /// </summary>
        IFreeSpaceInfo GetSpaceInfo(string path, Action<string, FreeSpaceLevel> callback);
    }

    public interface IFreeSpaceInfo : IDisposable
    {
        FreeSpaceLevel GetFreeSpaceLevel();
    }
}
