/*
 * Distinguishes two producer kinds, Collector stored as 0 and Processor as 1.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
	public enum DocumentProducerType
	{
		Collector   = 0,
		Processor   = 1
	}
}
