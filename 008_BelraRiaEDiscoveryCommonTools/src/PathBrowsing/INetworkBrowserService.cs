using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	/// <summary>
	/// Lists what a path picker can browse: domains, their computers, a computer's shares, and the
	/// folders and files under a path, each as bare names.
	/// </summary>
	public interface INetworkBrowserService
	{
		IEnumerable<string> GetDomainList();

		IEnumerable<string> GetComputerList(string domain);

		IEnumerable<string> GetShares(string computerName);

		IEnumerable<string> GetDirectories(string parentPath);

		IEnumerable<string> GetFiles(string parentPath);
	}
}
