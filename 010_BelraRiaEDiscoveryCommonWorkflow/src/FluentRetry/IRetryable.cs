namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    /// <summary>
    /// You can retry any action. Lambda expressions are the best way to explain what action you're retrying
    /// </summary>
    public interface IRetryable<out TResult> : IRetryConfigurationSetup<IRetryable<TResult>> 
    {
        /// <summary>
        /// Retries the action that the current lambda expression represents
        /// </summary>
        /// <returns>The result of the action</returns>
        TResult Retry();
    }
}
