/*
 * Groups "x.zipx" with "x.zx01", "x.zx02" and on, two-digit counter.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class WinZipZipxMatch : CounterFileGroupMatch
	{
		public WinZipZipxMatch() : base(@"^(.*)\.zipx$", @"{0}.zx{1}", 0, 2)
		{
		}
	}
}
