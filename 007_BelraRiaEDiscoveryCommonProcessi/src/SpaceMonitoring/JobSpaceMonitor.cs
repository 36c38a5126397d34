/*
 * Tracks free-space information for each job's shared location and uses it to decide whether a job
 * may proceed and which performers may run. Starting a job creates one IFreeSpaceInfo through the
 * injected monitor and keeps it in a map until Stop or disposal, both of which dispose it. Lookups
 * and level checks read that same map under one lock. Jobs that were never started count as having
 * enough space. At Supervision or Critical level, the two filter methods keep only performers
 * whose names contain indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing.SpaceMonitoring
{
  public class JobSpaceMonitor : DisposableBase, IJobSpaceMonitor
  {
    private static readonly log4net.ILog Logger = LogManager.GetLogger(typeof(JobSpaceMonitor));
    /// <summary>
    /// Per instance, guarded by syncRoot; disposing an instance clears only its own jobs.
    /// </summary>
    private readonly Dictionary<long, IFreeSpaceInfo> ActiveJobs = new Dictionary<long, IFreeSpaceInfo>();
    private readonly IFreeSpaceMonitor freeSpaceMonitor;
    private readonly object syncRoot = new object();

    public JobSpaceMonitor([NotNull] IFreeSpaceMonitor freeSpaceMonitor)
    {
      this.freeSpaceMonitor = freeSpaceMonitor ?? throw new ArgumentNullException(nameof(freeSpaceMonitor));
    }

    protected override void DisposeOverride()
    {
      lock (syncRoot)
      {
        foreach (var activeJob in ActiveJobs)
        {
          activeJob.Value.Dispose();
        }

        ActiveJobs.Clear();
      }
    }

    public void StartSharedLocationSpaceMonitoring(long jobId, string sharedLocation, Action<string, FreeSpaceLevel> onSpaceLevelChangeCallback = null)
    {
      lock (syncRoot)
      {
        // This throws once the monitor is disposed; the check sits inside the lock, so it cannot
        // interleave with DisposeOverride clearing the map.
        AssertNotDisposed();

        // A second start for the same job is ignored, so the first location and callback stay in
        // effect.
        if (ActiveJobs.ContainsKey(jobId))
        {
          return;
        }

        Logger.InfoFormat("Starting free space monitoring for JobId = {0}", jobId);
        ActiveJobs.Add(jobId, freeSpaceMonitor.GetSpaceInfo(sharedLocation, onSpaceLevelChangeCallback));
      }
    }

    public void StopSharedLocationSpaceMonitoring(long jobId)
    {
      lock (syncRoot)
      {
        AssertNotDisposed();

        if (ActiveJobs.TryGetValue(jobId, out var spaceInfo))
        {
          // The entry is removed before disposal, so a failing Dispose does not leave it in the
          // map.
          ActiveJobs.Remove(jobId);
          Logger.InfoFormat("Stopping free space monitoring for JobId = {0}", jobId);
          spaceInfo.Dispose();
        }
      }
    }

    public bool JobHasEnoughSpace(ActionDataDTO action)
    {
      return JobHasEnoughSpace(action.JobId);
    }

    public bool JobHasEnoughSpace(long jobId)
    {
      var spaceInfo = GetSharedLocationSpaceInfo(jobId);
      if (spaceInfo == null)
      {
        return true;
      }

      // Only Critical blocks a job; Supervision still returns true, while the performer filters
      // below already restrict at Supervision.
      return spaceInfo.GetFreeSpaceLevel() != FreeSpaceLevel.Critical;
    }

    public List<long> GetActiveJobs()
    {
      lock (syncRoot)
      {
        AssertNotDisposed();
        return ActiveJobs.Keys.ToList();
      }
    }

    public List<long> GetJobIdsWithLowSpaceLevel()
    {
      lock (syncRoot)
      {
        AssertNotDisposed();

        // GetFreeSpaceLevel runs for each job while the lock is held.
        return ActiveJobs.Where(aj => aj.Value.GetFreeSpaceLevel() == FreeSpaceLevel.Critical).Select(aj => aj.Key).ToList();
      }
    }

    public IFreeSpaceInfo GetSharedLocationSpaceInfo(long jobId)
    {
      lock (syncRoot)
      {
        AssertNotDisposed();

        ActiveJobs.TryGetValue(jobId, out var spaceInfo);

        return spaceInfo;
      }
    }

    public string[] FilterPerformersDependingOnJobSharedLocationSpaceState(string[] performers, FreeSpaceLevel freeSpaceLevel)
    {
      switch (freeSpaceLevel)
      {
        case FreeSpaceLevel.Supervision:
        case FreeSpaceLevel.Critical:
          // This is a case-insensitive substring match: "FullTextIndexer" is kept and
          // "OcrPerformer" is dropped; every performer name must be non-null.
          return performers.Where(p => p.ToLower().Contains("indexer")).ToArray();

        default:
          return performers;
      }
    }

    public string[] FilterPerformersDependingOnNodeTempSpaceState(string[] performers, FreeSpaceLevel freeSpaceLevel)
    {
      switch (freeSpaceLevel)
      {
        case FreeSpaceLevel.Supervision:
        case FreeSpaceLevel.Critical:
          return performers.Where(p => p.ToLower().Contains("indexer")).ToArray();

        default:
          return performers;
      }
    }
  }
}
