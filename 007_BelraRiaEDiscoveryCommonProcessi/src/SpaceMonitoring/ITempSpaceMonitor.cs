/*
 * Monitors temp free space between StartMonitoring and StopMonitoring, optionally calling back on
 * level changes, and reports current space info.
 */
using System;
using BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor;

namespace BelraRia.EDiscovery.Common.Processing.SpaceMonitoring
{
    public interface ITempSpaceMonitor
    {
        void StartMonitoring(Action<string, FreeSpaceLevel> callback = null);

        void StopMonitoring();

        IFreeSpaceInfo GetTempSpaceInfo();
    }
}
