/*
 * Concrete counters for disk idle time, processor time, per-process CPU and database transactions,
 * each mapping its enum to a counter name and setting how instance names match.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class PhysicalDiskPerformanceCounter : PerformanceCounterBase
	{
		/// <summary>
		/// A trailing backslash is trimmed, so C:\ is looked up as C: and matched by containment
		/// below.
		/// </summary>
		public PhysicalDiskPerformanceCounter(PhysicalDiskCounter counterName, string driveLetter, TimeSpan timeIntervalToCollectData) : base("PhysicalDisk", ToCounterString(counterName), driveLetter.TrimEnd('\\'), timeIntervalToCollectData)
		{
		}

		/// <summary>
		/// This is a substring match, and more than one containing instance makes the base
		/// constructor's Single throw.
		/// </summary>
		protected override bool InstancePredicate(string instance, string targetInstance) => instance.Contains(targetInstance);

		/// <summary>
		/// Evaluated in the base constructor call, so an unmapped value throws
		/// NotImplementedException before any counter lookup.
		/// </summary>
		private static string ToCounterString(PhysicalDiskCounter counterType)
		{
			switch (counterType)
			{
				case PhysicalDiskCounter.IdleTimePercent:
					return "% Idle Time";
				default:
					throw new NotImplementedException(counterType.ToString());
			}
		}
	}

	public class CpuPerformanceCounter : PerformanceCounterBase
	{
		/// <summary>
		/// Targets the Processor instance whose name contains "_Total".
		/// </summary>
		public CpuPerformanceCounter(CpuCounter counterType, TimeSpan timeIntervalToCollectData) : base("Processor", ToCounterString(counterType), "_Total", timeIntervalToCollectData)
		{
		}

		protected override bool InstancePredicate(string instance, string targetInstance) => instance.Contains(targetInstance);

		private static string ToCounterString(CpuCounter counterType)
		{
			switch (counterType)
			{
				case CpuCounter.IdleTimePercent:
					return "% Idle Time";
				case CpuCounter.ProcessorTime:
					return "% Processor Time";
				default:
					throw new NotImplementedException(counterType.ToString());
			}
		}
	}

	public class ProcessCpuPerformanceCounter : PerformanceCounterBase
	{
		/// <summary>
		/// instanceName is matched case-insensitively with the current culture against Process
		/// instance names.
		/// </summary>
		public ProcessCpuPerformanceCounter(CpuCounter counterType, TimeSpan timeIntervalToCollectData, string instanceName) : base("Process", ToCounterString(counterType), instanceName, timeIntervalToCollectData)
		{
		}

		protected override bool InstancePredicate(string instance, string targetInstance)=>string.Equals(instance, targetInstance, StringComparison.CurrentCultureIgnoreCase);

		/// <summary>
		/// Only ProcessorTime is mapped; IdleTimePercent, though a CpuCounter value, throws here.
		/// </summary>
		private static string ToCounterString(CpuCounter counterType)
		{
			switch (counterType)
			{
				case CpuCounter.ProcessorTime:
					return "% Processor Time";
				default:
					throw new NotImplementedException(counterType.ToString());
			}
		}
	}

	public class SqlServiceCounter : PerformanceCounterBase
	{
		/// <summary>
		/// Unlike the other counters, this one passes machineName, so the categories are read from
		/// that machine.
		/// </summary>
		public SqlServiceCounter(SqlCounter counterType, TimeSpan timeIntervalToCollectData, string databaseName, string machineName) : base("SQLServer:Databases", ToCounterString(counterType), databaseName, timeIntervalToCollectData, machineName)
		{
		}

		/// <summary>
		/// Whole-name match, since each instance is one database and a name such as "Docs" is also
		/// contained in "DocsArchive".
		/// </summary>
		protected override bool InstancePredicate(string instance, string targetInstance) => instance == targetInstance;

		/// <summary>
		/// Maps only TransactionsPerSecond; any other value throws before any lookup.
		/// </summary>
		private static string ToCounterString(SqlCounter counterType)
		{
			switch (counterType)
			{
				case SqlCounter.TransactionsPerSecond:
					return "Transactions/sec";
				default:
					throw new NotImplementedException(counterType.ToString());
			}
		}
	}
}
