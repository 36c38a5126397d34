/*
 * Implements IActiveDirectorySearcher without any directory lookup: every Exchange address comes
 * back exactly as given.
 */
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Common.Processing.ActiveDirectory
{
	public class DisabledActiveDirectorySearcher : IActiveDirectorySearcher
	{
		#region IActiveDirectorySearcher Members

		public string ResolveEmailAddress(string exchange_address)
		{
			return exchange_address;
		}

		#endregion
	}
}
