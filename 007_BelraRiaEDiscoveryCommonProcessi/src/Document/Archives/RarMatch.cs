/*
 * Groups "x.rar" with "x.r00", "x.r01"…, since start -1 plus rank 1 gives 0.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class RarMatch : CounterFileGroupMatch
	{
		public RarMatch() : base(@"^(.*)\.rar$", @"{0}.r{1}", -1, 2)
		{
		}
	}
}
