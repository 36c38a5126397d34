/*
 * Groups "x.7z.001" (or zip, gz) with "x.7z.002"…; the middle extension is kept.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class SevenZipMatch : CounterFileGroupMatch
	{
		public SevenZipMatch() : base(@"^(.*)\.(zip|7z|gz)\.001$", @"{0}.{1}.{2}", 1, 3)
		{
		}
	}
}
