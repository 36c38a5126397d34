/*
 * Groups "x.001" with "x.002", "x.003"…, using a three-digit counter.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class RawImageMatch : CounterFileGroupMatch
	{
		public RawImageMatch()
			: base(@"^(.*)\.001$", @"{0}.{1}", 1, 3)
		{
		}
	}
}
