namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Receives the process figures SemanticLogCounterWriter samples.
	/// </summary>
	public interface IComputerStatsSemanticLogger
	{
		void LogRam(long memoryUseMegabytes, string processName);

		void LogCpuLoad(long cpuLoadPercent, string processName);
	}
}
