/*
 * Monitors free space of a temp folder, by default the current user's temp path, through an
 * IFreeSpaceInfo obtained from the injected monitor. StartMonitoring must come before
 * GetTempSpaceInfo and StopMonitoring; starting twice, or stopping or reading before a start,
 * throws InvalidOperationException.
 */
using System;
using System.IO;
using BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor;

namespace BelraRia.EDiscovery.Common.Processing.SpaceMonitoring
{
  public class TempSpaceMonitor : ITempSpaceMonitor
  {
    private readonly IFreeSpaceMonitor freeSpaceMonitor;
    private readonly string tempPath;
    /// <summary>
    /// Static, so one temp monitor exists per process across all instances, and so is its lock.
    /// </summary>
    private static IFreeSpaceInfo currentMachineTempSpaceInfo;
    private static readonly object syncRoot = new object();


    public TempSpaceMonitor(IFreeSpaceMonitor freeSpaceMonitor, string tempPath = null)
    {
      this.freeSpaceMonitor = freeSpaceMonitor;
      this.tempPath = tempPath ?? Path.GetTempPath();
    }

    public void StartMonitoring(Action<string, FreeSpaceLevel> callback = null)
    {
      lock (syncRoot)
      {
        if (currentMachineTempSpaceInfo != null)
        {
          throw new InvalidOperationException("Space monitoring is already started");
        }

        // The info is shared by every instance, so a second instance built with another path
        // throws here while the first is active, and its path is not monitored.
        currentMachineTempSpaceInfo = freeSpaceMonitor.GetSpaceInfo(tempPath, callback);
      }
    }

    public void StopMonitoring()
    {
      lock (syncRoot)
      {
        if (currentMachineTempSpaceInfo == null)
        {
          throw new InvalidOperationException("Space monitoring is not started");
        }

        // The info is disposed before the field is cleared, so a later start can create a fresh
        // one.
        currentMachineTempSpaceInfo.Dispose();
        currentMachineTempSpaceInfo = null;
      }
    }

    public IFreeSpaceInfo GetTempSpaceInfo()
    {
      lock (syncRoot)
      {
        if (currentMachineTempSpaceInfo == null)
        {
          throw new InvalidOperationException("Space monitoring is not started");
        }

        return currentMachineTempSpaceInfo;
      }
    }
  }
}
