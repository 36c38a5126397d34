/*
 * Groups "x.000" with "x.001", "x.002"…, using a three-digit counter.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class RawImageMatch000 : CounterFileGroupMatch
	{
		public RawImageMatch000()
			: base(@"^(.*)\.000$", @"{0}.{1}", 0, 3)
		{
		}
	}
}
