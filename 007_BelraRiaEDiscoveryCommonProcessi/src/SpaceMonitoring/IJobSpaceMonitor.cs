/*
 * Tracks free space at each job's shared location by job id: start with a location and an optional
 * level-change callback, stop by id, and dispose when done. It reports space info, says whether a
 * job or action has enough room, and filters performer names by shared-location or node temp-space
 * level.
 */
using System;
using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor;

namespace BelraRia.EDiscovery.Common.Processing.SpaceMonitoring
{
    public interface IJobSpaceMonitor : IDisposable
    {
        void StartSharedLocationSpaceMonitoring(long jobId, string sharedLocation, Action<string, FreeSpaceLevel> onSpaceLevelChangeCallback = null);

        void StopSharedLocationSpaceMonitoring(long jobId);

        IFreeSpaceInfo GetSharedLocationSpaceInfo(long jobId);

        bool JobHasEnoughSpace(ActionDataDTO action);

        bool JobHasEnoughSpace(long jobId);

        List<long> GetActiveJobs();

        List<long> GetJobIdsWithLowSpaceLevel();

        string[] FilterPerformersDependingOnJobSharedLocationSpaceState(string[] performers, FreeSpaceLevel freeSpaceLevel);

        string[] FilterPerformersDependingOnNodeTempSpaceState(string[] performers, FreeSpaceLevel freeSpaceLevel);
    }
}
