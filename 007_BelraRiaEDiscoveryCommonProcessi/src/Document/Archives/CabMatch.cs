/*
 * Groups "set.cab" with "set1.cab", "set2.cab"…; the base must end in a non-digit.
 */
using BelraRia.EDiscovery.Common.Processing.Document;

namespace BelraRia.EDiscovery.Common.Processing.Document.Archives
{
	internal class CabMatch : CounterFileGroupMatch
	{
		public CabMatch() : base(@"^(.*\D+)\.cab$", @"{0}{1}.cab", 0, 0)
		{
		}
	}
}
