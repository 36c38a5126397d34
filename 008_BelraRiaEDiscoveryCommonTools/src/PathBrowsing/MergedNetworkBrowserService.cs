/*
 * Answers each browsing query from two INetworkBrowserService sources at once and returns their
 * sorted union. Every public method hands a lambda to GetMerged, which starts the secondary call
 * through the delegate's BeginInvoke, runs the primary call on the calling thread, then waits on
 * an event until the secondary callback has stored its answer. A source that throws is logged and
 * treated as empty, and if both fail the caller gets an empty list rather than an exception.
 * MergeResults then joins the two lists without repeating names and sorts the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Amib.Threading;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools.PathBrowsing
{
	public class MergedNetworkBrowserService : INetworkBrowserService
	{
		internal static readonly ILog Logger = LogManager.GetLogger(typeof(MergedNetworkBrowserService));

		public MergedNetworkBrowserService(
			INetworkBrowserService primaryService, 
			INetworkBrowserService secondaryService)
		{
			PrimaryService = primaryService;
			SecondaryService = secondaryService;
		}

		public INetworkBrowserService PrimaryService { get; private set; }

		public INetworkBrowserService SecondaryService { get; private set; }

		public IEnumerable<string> GetDomainList()
		{
			return GetMerged(s => s.GetDomainList());
		}

		public IEnumerable<string> GetComputerList(string domain)
		{
			return GetMerged(s => s.GetComputerList(domain));
		}

		public IEnumerable<string> GetShares(string computerName)
		{
			return GetMerged(s => s.GetShares(computerName));
		}

		public IEnumerable<string> GetDirectories(string parentPath)
		{
			return GetMerged(s => s.GetDirectories(parentPath));
		}

		public IEnumerable<string> GetFiles(string parentPath)
		{
			return GetMerged(s => s.GetFiles(parentPath));
		}

		private IEnumerable<string> GetMerged(Func<INetworkBrowserService, IEnumerable<string>> method)
		{
			// The callback signals this event after it has written secondaryResult, so the wait
			// below guarantees that value is set before merging.
			ManualResetEvent secondaryCompletedEvent = new ManualResetEvent(false);

			IEnumerable<string> secondaryResult = null;
			method.BeginInvoke(SecondaryService, (r) =>
			{
				// A failing source, also one whose names fail while read here, is logged and counted
				// as empty, so the other source alone still gives an answer.
				try
				{
					secondaryResult = method.EndInvoke(r)?.ToList();
				}
				catch (Exception e)
				{
					Logger.Error("MergedNetworkBrowserService failed to get result from the secondary service.", e);
					secondaryResult = null;
				}

				secondaryCompletedEvent.Set();
			}, null);

			IEnumerable<string> primaryResult;

			try
			{
				// ToList runs a lazy sequence here, inside the try, so a failure while reading the
				// primary's names is caught like a failure of the call itself.
				primaryResult = method(PrimaryService)?.ToList();
			}
			catch (Exception e)
			{
				Logger.Error("MergedNetworkBrowserService failed to get result from the primary service.", e);
				primaryResult = null;
			}

			// Dispose only after the wait returns, since the callback calls Set on this event
			// before then.
			secondaryCompletedEvent.WaitOne();
			secondaryCompletedEvent.Dispose();

			return MergeResults(primaryResult, secondaryResult);
		}

		/// <summary>
		/// Primary entries are kept as they are, including any duplicates among them; secondary
		/// names are added only when not already present. For example, primary ["b","a"] and
		/// secondary ["c","a","c"] give ["a","b","c"].
		/// </summary>
		private static IEnumerable<string> MergeResults(IEnumerable<string> primaryResult, IEnumerable<string> secondaryResult)
		{
			var primaryList = primaryResult != null ? primaryResult.ToList() : new List<string>();
			
			if (secondaryResult != null)
			{
				foreach (var item in secondaryResult)
				{
					// Contains uses case-sensitive string equality, so "A" and "a" both stay in
					// the list. Because added names join primaryList, a name repeated within the
					// secondary list is added only once.
					if (!primaryList.Contains(item))
					{
						primaryList.Add(item);
					}
				}
			}

			// Sort list finally
			primaryList.Sort();

			return primaryList;
		}
	}
}
