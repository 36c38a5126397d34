/*
 * Fluent setup whose With* calls return editors; Export turns the accumulated settings into an
 * IRetryConfiguration.
 */
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public interface IRetryConfigurationEditor : IRetryConfigurationSetup<IRetryConfigurationEditor>
    {
        IRetryConfiguration Export();
    }
}
