/*
 * Implements INetworkBrowserService on the local machine. Domains and computers come from
 * NetworkBrowser's NetServerEnum wrapper with different type filters, shares come from
 * Shares.EnumNetShares, and directory and file names come from System.IO.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	public class NetworkBrowserService : INetworkBrowserService
	{
		public IEnumerable<string> GetDomainList()
		{
			return NetworkBrowser.GetComputerList(null, NetworkBrowser.SV_101_TYPES.DOMAIN_ENUM);
		}

		public IEnumerable<string> GetComputerList(string domain)
		{
			return NetworkBrowser.GetComputerList(domain, NetworkBrowser.SV_101_TYPES.WORKSTATION | NetworkBrowser.SV_101_TYPES.SERVER);
		}

		public IEnumerable<string> GetShares(string computerName)
		{
			// ToArray runs the enumeration here, so share-listing errors are thrown by this call.
			return Shares.EnumNetShares(computerName).Select(s => s.shi1_netname).ToArray();
		}

		public IEnumerable<string> GetDirectories(string parentPath)
		{
			var directoryInfo = new DirectoryInfo(parentPath);
			// Returns a lazy sequence of bare names; the directory is read, and errors such as a
			// missing path surface, only when the caller enumerates it.
			return directoryInfo.EnumerateDirectories().Select(d => d.Name);
		}

		public IEnumerable<string> GetFiles(string parentPath)
		{
			var directoryInfo = new DirectoryInfo(parentPath);
			return directoryInfo.EnumerateFiles().Select(f => f.Name);
		}
	}
}
