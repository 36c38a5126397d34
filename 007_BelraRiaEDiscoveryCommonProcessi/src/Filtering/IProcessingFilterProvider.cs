/*
 * Supplies the action processing filter to use for the given job's data.
 */
using BelraRia.EDiscovery.Common.Contracts.Processing;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
    public interface IProcessingFilterProvider
    {
        IActionProcessingFilter GetProcessingFilter(JobData job);
    }
}
