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
		/// Filters are cached per JobId for an hour, as a filter holds one job's rules and
		/// performers.
		/// </summary>
		public IActionProcessingFilter GetProcessingFilter(JobData job)
		{
			if (filtersCache.TryGetValue(job.JobId, out var filter))
			{
				return filter;
			}
			filter = new ActionProcessingFilter(job);
			filtersCache.AddOrUpdate(job.JobId, filter);
			return filter;
		}
	}
}
