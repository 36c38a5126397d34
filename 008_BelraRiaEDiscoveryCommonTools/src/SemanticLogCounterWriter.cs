/*
 * Periodically logs the current process's CPU load and memory use, but only when a reading changes
 * noticeably. A 4 s timer samples an averaged CPU counter and a 20 s timer reads private memory,
 * and both start at once. Each keeps its last logged value, seeded at -99 so that a first
 * non-negative reading is logged.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class SemanticLogCounterWriter
	{
		private readonly IComputerStatsSemanticLogger logger;
		private readonly Timer shortPeriodTimer;
		private readonly Timer longPeriodTimer;

		private readonly Process process;
		private readonly ProcessCpuPerformanceCounter cpuCounter;

		private long lastMemoryUseValue;
		private long lastCpuLoadValue;
		private long skippedCpuLoadValue;

		public SemanticLogCounterWriter(IComputerStatsSemanticLogger logger)
		{
			this.logger = logger;

			process = Process.GetCurrentProcess();

			cpuCounter = new ProcessCpuPerformanceCounter(CpuCounter.ProcessorTime, TimeSpan.FromSeconds(2), process.ProcessName);

			lastMemoryUseValue = lastCpuLoadValue = -99;

			shortPeriodTimer = new Timer(WriteShortCounterValues, null, 0, 4000);
			longPeriodTimer = new Timer(WriteLongCounterValues, null, 0, 20000);
		}

		private void WriteLongCounterValues(object state)
		{
			// The process object keeps its first reading until refreshed.
			process.Refresh();
			// Converts bytes to whole megabytes, e.g. 524288000 gives 500.
			var memoryUse = (process.PrivateMemorySize64 / 1024) / 1024;

			// A value is logged only when it moved by more than 5 MB from the last logged value.
			if (Math.Abs(memoryUse - lastMemoryUseValue) > 5)
			{
				lastMemoryUseValue = memoryUse;
				logger.LogRam(memoryUse, process.ProcessName);
			}
		}

		private void WriteShortCounterValues(object state)
		{
			skippedCpuLoadValue++;
			// Divides the counter value across cores, e.g. 200 on 4 processors gives 50.
			var cpuLoad = (Convert.ToInt64(cpuCounter.AverageValue) / Environment.ProcessorCount);
			if (Math.Abs(cpuLoad - lastCpuLoadValue) > 5)
			{
				lastCpuLoadValue = cpuLoad;
				logger.LogCpuLoad(cpuLoad, process.ProcessName);
			}

			// Every fourth tick forgets the last value, so the next tick logs even an unchanged
			// load, about every 16 s.
			if (skippedCpuLoadValue > 3)
			{
				skippedCpuLoadValue = 0;
				lastCpuLoadValue = -99;
			}
		}

		private void StartDriveCounters()
		{
			Environment.GetLogicalDrives().Select(d => new PhysicalDiskPerformanceCounter(PhysicalDiskCounter.IdleTimePercent, d, TimeSpan.FromSeconds(2))).ToArray();
			while (true)
			{
				Thread.Sleep(5000);
			}
		}
	}
}
