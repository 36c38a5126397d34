// Stand-in for the platform's free-space monitor (Common.Monitor.FreeSpaceMonitor): the level comes
// from the available free space of the path's drive (DriveInfo) against two byte thresholds, checked
// again on a timer.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor
{
    public class DriveFreeSpaceMonitor : IFreeSpaceMonitor
    {
        private readonly long supervisionFreeBytes;
        private readonly long criticalFreeBytes;
        private readonly TimeSpan checkInterval;

        /// <summary>
        /// Below supervisionFreeBytes the level is Supervision, below criticalFreeBytes Critical.
        /// </summary>
        public DriveFreeSpaceMonitor(long supervisionFreeBytes, long criticalFreeBytes, TimeSpan checkInterval)
        {
            this.supervisionFreeBytes = supervisionFreeBytes;
            this.criticalFreeBytes = criticalFreeBytes;
            this.checkInterval = checkInterval;
        }

        public IFreeSpaceInfo GetSpaceInfo(string path, Action<string, FreeSpaceLevel> callback)
        {
            return new DriveFreeSpaceInfo(path, FindDrive(Path.GetFullPath(path)), this, callback);
        }

        private FreeSpaceLevel GetLevel(DriveInfo drive)
        {
            long free = drive.AvailableFreeSpace;
            return free < criticalFreeBytes ? FreeSpaceLevel.Critical
                : free < supervisionFreeBytes ? FreeSpaceLevel.Supervision
                : FreeSpaceLevel.Normal;
        }

        /// <summary>
        /// The mounted drive whose root is the longest prefix of the path ("C:\" on Windows; on Unix
        /// the innermost mount point).
        /// </summary>
        private static DriveInfo FindDrive(string fullPath)
        {
            char separator = Path.DirectorySeparatorChar;
            var comparison = separator == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            string path = fullPath.TrimEnd(separator) + separator;
            return DriveInfo.GetDrives()
                .Select(d => new { Drive = d, Root = d.RootDirectory.FullName.TrimEnd(separator) + separator })
                .Where(d => path.StartsWith(d.Root, comparison))
                .OrderByDescending(d => d.Root.Length)
                .Select(d => d.Drive)
                .FirstOrDefault() ?? new DriveInfo(Path.GetPathRoot(fullPath));
        }

        private sealed class DriveFreeSpaceInfo : IFreeSpaceInfo
        {
            private readonly string path;
            private readonly DriveInfo drive;
            private readonly DriveFreeSpaceMonitor monitor;
            private readonly Action<string, FreeSpaceLevel> callback;
            private readonly Timer timer;
            private readonly object syncRoot = new object();
            private FreeSpaceLevel lastLevel;
            private volatile bool disposed;

            public DriveFreeSpaceInfo(string path, DriveInfo drive, DriveFreeSpaceMonitor monitor, Action<string, FreeSpaceLevel> callback)
            {
                this.path = path;
                this.drive = drive;
                this.monitor = monitor;
                this.callback = callback;
                lastLevel = monitor.GetLevel(drive);
                timer = new Timer(_ => Check(), null, monitor.checkInterval, monitor.checkInterval);
            }

            public FreeSpaceLevel GetFreeSpaceLevel()
            {
                return monitor.GetLevel(drive);
            }

            /// <summary>
            /// Checks run one at a time and are not started once disposed. A failing check (or
            /// callback) is traced and keeps the last level, as a timer thread must not throw.
            /// </summary>
            private void Check()
            {
                lock (syncRoot)
                {
                    if (disposed)
                    {
                        return;
                    }

                    try
                    {
                        var level = monitor.GetLevel(drive);
                        if (level != lastLevel)
                        {
                            lastLevel = level;
                            callback?.Invoke(path, level);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Free space check of {0} failed: {1}", path, e);
                    }
                }
            }

            /// <summary>
            /// Does not wait for a running check, so a callback that stops monitoring cannot deadlock.
            /// </summary>
            public void Dispose()
            {
                disposed = true;
                timer.Dispose();
            }
        }
    }
}
