/*
 * Turns Exchange-style addresses such as "/O=ORG/OU=X/CN=RECIPIENTS/CN=USER1" into the mail
 * attribute of the matching directory person or group. ResolveEmailAddress takes the last /O=
 * value as a domain key and the last /CN= value as the user. It then picks or creates a
 * DirectorySearcher for that key, and TryResolveEmailAddress runs an exact LDAP query, falling
 * back to shrinking prefix searches. Every failure path returns the input address unchanged.
 * Searchers stay cached per key for the instance's life, a search exception nulls that key's
 * entry, and Dispose frees the remaining searchers.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

using System.Text;
using BelraRia.EDiscovery.Processors.Interface;

namespace BelraRia.EDiscovery.Common.Processing.ActiveDirectory
{
	public class ActiveDirectorySearcher : IActiveDirectorySearcher, IDisposable
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ActiveDirectorySearcher));

		/// <summary>
		/// Exact match on mail nickname, account name or cn, limited to person or group objects;
		/// {0} must already be escaped.
		/// </summary>
		private static readonly string defaultQuery = "(&(|(mailnickname={0})(samaccountname={0})(cn={0}))(|(objectClass=person)(objectClass=group)))";
		/// <summary>
		/// Ambiguous name resolution query; the caller appends '*' so it searches by prefix.
		/// </summary>
		private static readonly string anrQuery = "(&(anr={0})(|(objectClass=person)(objectClass=group)))";


		/// <summary>
		/// Keyed by domain name or /O= value; a null entry marks a key whose search threw.
		/// </summary>
		private Dictionary<string, DirectorySearcher> searchers;

		private static readonly string mailbox = "mail";

		/// <summary>
		/// Ctor.
		/// </summary>
		public ActiveDirectorySearcher()
		{
			// The current domain seeds the cache under its own name, so addresses whose /O= equals
			// it reuse this searcher.
			string domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().Name;
			DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry("LDAP://" + domain));
			this.searchers = new Dictionary<string, DirectorySearcher>();
			this.AddSearcher(domain, searcher);
		}

		~ActiveDirectorySearcher()
		{
			Dispose(false);
		}

		/// <summary>
		/// Add Active Directory International server
		/// </summary>
		private void AddSearcher(string domain, DirectorySearcher searcher)
		{
			this.searchers.Add(domain, searcher);
			// Only the mail attribute is requested, the one value read back from results.
			searcher.PropertiesToLoad.Add(ActiveDirectorySearcher.mailbox);
		}

		public bool Enabled()
		{
			return (this.searchers != null);
		}

		/// <summary>
		/// Resolves the E-Mail address 
		/// </summary>
		/// <param name="exchange_address">The Microsoft Exchange address</param>
		/// <returns></returns>
		public string ResolveEmailAddress(string exchange_address)
		{
			if (this.searchers == null)
			{
				return exchange_address;
			}

			string domain = ActiveDirectorySearcher.GetPropertyValue("/O=", exchange_address);
			if (string.IsNullOrEmpty(domain))
			{
				logger.Warn(string.Format("Unable to resolve exchange address '{0}'. Organization (/O) unknown.", exchange_address));
				return exchange_address;
			}

			string user  = ActiveDirectorySearcher.GetPropertyValue("/CN=", exchange_address);
			if(string.IsNullOrEmpty(user))
			{
				logger.Warn(string.Format("Unable to resolve exchange address '{0}'. Common name (/CN) unknown.", exchange_address));
				return exchange_address;
			}

			if (!this.searchers.TryGetValue(domain, out DirectorySearcher searcher))
			{
				searcher = new DirectorySearcher(new DirectoryEntry("LDAP://" + domain));
				this.AddSearcher(domain, searcher);
			}
			// Null only after an earlier search for this key threw, so such keys are not queried
			// again.
			if (searcher == null)
			{
				logger.Warn(string.Format("Unable to resolve exchange address '{0}'", exchange_address));
				return exchange_address;
			}

			try
			{
				// we return exchange_address if null
				return TryResolveEmailAddress(searcher, user) ?? exchange_address;
			}
			catch (Exception)
			{
				// Later calls for this key return the input address without searching.
				this.searchers[domain] = null;
				return exchange_address;
			}
		}

		/// <summary>
		/// Gets rid of characters that might break a filter
		/// </summary>
		/// <param name="searchFilter"></param>
		/// <returns></returns>
		private static string EscapeLdapSearchFilter(string searchFilter)
		{
			// Each special character becomes a backslash and two hex digits, e.g. "a(b)*" gives
			// "a\28b\29\2a", so user text cannot change the filter's structure.
			StringBuilder fixedFilter = new StringBuilder();
			const char escapeChar = '\\';
			string replace;
			for (int index = 0; index < searchFilter.Length; ++index)
			{
				switch (searchFilter[index])
				{
					case escapeChar:
						replace = "\\5c";
						break;
					case '*':
						replace = "\\2a";
						break;
					case '(':
						replace = "\\28";
						break;
					case ')':
						replace = "\\29";
						break;
					case '\0':
						replace = "\\00";
						break;
					case '/':
						replace = "\\2f";
						break;
					default:
						fixedFilter.Append(searchFilter[index]);
						continue;
				}
				fixedFilter.Append(replace);
			}
			return fixedFilter.ToString();
		}

		/// <summary>
		/// If the exact query finds nothing and the name has whitespace past index 0, anr prefix
		/// searches drop one trailing character at a time, trimming trailing spaces, until a hit or
		/// the name is no longer than the separator index. For "ab cd" (separator 2) it tries "ab
		/// cd*", "ab c*", then "ab*", then stops.
		/// </summary>
		private string TryResolveEmailAddress(DirectorySearcher searcher, string user)
		{
			searcher.Filter = string.Format(defaultQuery, EscapeLdapSearchFilter(user));
			var result = searcher.FindOne();
			if (result == null)
			{
				var separator = FindSeparator(user);
				if (separator != 0)
				{
					while (true)
					{
						searcher.Filter = string.Format(anrQuery, EscapeLdapSearchFilter(user) + "*");
						result = searcher.FindOne();
						if (result != null || separator >= user.Length)
						{
							break;
						}
						user = user.Substring(0, user.Length - 1).TrimEnd();
					}
				}
			}
			if (result == null)
			{
				// The logged name is the shortened one if the fallback ran.
				logger.Warn(string.Format("person|group '{0}' not found", user));
				return null;
			}
			var properties = result.Properties[ActiveDirectorySearcher.mailbox];
			if (properties == null || properties.Count == 0)
			{
				logger.Warn(string.Format("person|group '{0}' does not have a mailaddress", user));
				return null;
			}
			// Only the first mail value is returned.
			return properties[0].ToString();
		}

		/// <summary>
		/// Be careful. This can produce multiple results when characters like '-' are used.
		/// Even when you trim them they can still occur.
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		private static int FindSeparator(string user)
		{
			// Returns the index of the first whitespace, or 0 when there is none; leading
			// whitespace also gives 0 and so disables the fallback.
			for (int index = 0; index < user.Length; ++index)
			{
				if (Char.IsWhiteSpace(user[index]))
				{
					return (index);
				}
			}
			return (0);
		}

		/// <summary>
		/// Takes the last occurrence, ignoring case, up to the next '/' or the end, e.g.
		/// "/CN=RECIPIENTS/CN=USER1" with "/CN=" gives "USER1"; null when absent.
		/// </summary>
		private static string GetPropertyValue(string propertyName, string source)
		{
			string ret = null;
			int pos = source.LastIndexOf(propertyName, StringComparison.OrdinalIgnoreCase);
			if (pos >= 0)
			{
				pos += propertyName.Length;
				int endPos = source.IndexOf("/", pos, StringComparison.OrdinalIgnoreCase);
				ret = (endPos < pos ? source.Substring(pos) : source.Substring(pos, endPos - pos));
			}
			return (ret);
		}

		private void Dispose(bool disposing)
		{
			try
			{
				// The flag is set in finally, so a second call does nothing even if disposing a
				// searcher threw.
				if (!this.disposed && this.searchers != null)
				{
					foreach (KeyValuePair<string, DirectorySearcher> pair in this.searchers)
					{
						if (pair.Value != null)
						{
							pair.Value.Dispose();
						}
					}
				}
			}
			finally
			{
				this.disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Once the searchers are disposed the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		private bool disposed = false;
	}
}
