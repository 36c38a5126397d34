/*
 * Groups "x.Lx01" with "x.Lx02" to "x.Lx99", then "x.Lxaa" onward.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class EnCaseExtendedLogicalMatch : ForensicFileGroupMatch
	{
		public EnCaseExtendedLogicalMatch() : base("Lx")
		{
		}
	}
}
