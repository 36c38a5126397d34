/*
 * Declares every INetworkBrowserService member abstract, so a derived class must supply the
 * domain, computer, share, directory and file listings; this class adds no behavior.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	internal abstract class INetworkBrowserServiceContract : INetworkBrowserService
	{
		#region INetworkBrowserService Members

		public abstract IEnumerable<string> GetDomainList();


		public abstract IEnumerable<string> GetComputerList(string domain);


		public abstract IEnumerable<string> GetShares(string computerName);


		public abstract IEnumerable<string> GetDirectories(string parentPath);


		public abstract IEnumerable<string> GetFiles(string parentPath);
		#endregion
	}
}
