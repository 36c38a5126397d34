using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Common.Processing.Filtering;
using BelraRia.EDiscovery.Common.Tools.Cache;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class ProcessingFilterProvider : IProcessingFilterProvider
	{
		private readonly ConcurrentCache<long, IActionProcessingFilter> filtersCache;

		public ProcessingFilterProvider()
		{
			filtersCache = new ConcurrentCache<long, IActionProcessingFilter>(LruCacheBehaviour.OneHourExpiration);
		}

		/// <summary>
		/// Filters are cached per MatterVersionId for an hour, so rule changes for the same matter
		/// version are seen only after the entry expires.
		/// </summary>
		public IActionProcessingFilter GetProcessingFilter(JobData job)
		{
			if (filtersCache.TryGetValue(job.MatterVersionId, out var filter))
			{
				return filter;
			}
			filter = new ActionProcessingFilter(job);
			filtersCache.AddOrUpdate(job.MatterVersionId, filter);
			return filter;
		}
	}
}
