/*
 * Groups "x.L01" with "x.L02" to "x.L99", then "x.Laa" onward.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class EnCaseLogicalMatch : ForensicFileGroupMatch
	{
		public EnCaseLogicalMatch()
			: base("L")
		{
		}
	}
}
