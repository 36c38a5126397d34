/*
 * Three enumerations listing counter kinds for CPU, SQL and physical disk.
 */
namespace BelraRia.EDiscovery.Common.Tools
{
	public enum CpuCounter
	{
		ProcessorTime,
		IdleTimePercent
	}

	public enum SqlCounter
	{
		TransactionsPerSecond
	}

	public enum PhysicalDiskCounter
	{
		IdleTimePercent
	}
}
