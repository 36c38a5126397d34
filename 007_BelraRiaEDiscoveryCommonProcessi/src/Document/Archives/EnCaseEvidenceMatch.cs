/*
 * Groups "x.e01" with "x.e02" to "x.e99", then "x.eaa" onward.
 */
namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class EnCaseEvidenceMatch : ForensicFileGroupMatch
	{
		public EnCaseEvidenceMatch()
			: base("e")
		{
		}
	}
}
