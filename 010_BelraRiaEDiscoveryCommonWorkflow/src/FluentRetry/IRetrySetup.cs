/*
 * Pairs an executor with the configuration editor that retryable wrappers start from.
 */
namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public interface IRetrySetup
    {
        IRetryExecutor RetryExecutor { get; }
        IRetryConfigurationEditor RetryConfigurationEditor { get; }
    }
}
