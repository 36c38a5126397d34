/*
 * Holds the display names of two collectors as shared static strings.
 */
namespace BelraRia.EDiscovery.Common.Processing.Constants
{
	public static class CollectorNames
	{
		public static readonly string AdvancedEDiscoveryCollector = "Advanced EDiscovery Collector";
		public static readonly string ConcordanceCollector = "Concordance Collector";
	}
}
