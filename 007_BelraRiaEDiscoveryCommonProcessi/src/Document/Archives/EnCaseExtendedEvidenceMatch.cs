/*
 * Groups "x.Ex01" with "x.Ex02" to "x.Ex99", then "x.Exaa" onward.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class EnCaseExtendedEvidenceMatch : ForensicFileGroupMatch
	{
		public EnCaseExtendedEvidenceMatch()
			: base("Ex")
		{
		}
	}
}
