/*
 * Groups "x.zip" with its split parts "x.z01", "x.z02" and on.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class PkZipMatch : CounterFileGroupMatch
	{
		public PkZipMatch() : base(@"^(.*)\.zip$", @"{0}.z{1}", 0, 2)
		{
		}
	}
}
