/*
 * Groups "x.s01" with "x.s02" to "x.s99", then "x.saa" onward.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class SmartImageMatch : ForensicFileGroupMatch
	{
		public SmartImageMatch() : base("s")
		{
		}
	}
}
