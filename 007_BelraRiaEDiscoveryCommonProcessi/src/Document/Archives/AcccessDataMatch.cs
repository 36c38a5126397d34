/*
 * Groups "x.ad1" with "x.ad2", "x.ad3" and on, unpadded.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class AcccessDataMatch : CounterFileGroupMatch
	{
		public AcccessDataMatch() : base(@"^(.*)\.ad1$", @"{0}.ad{1}", 1, 0)
		{
		}
	}
}
