/*
 * Immutable pair of retry executor and configuration editor, handed to
 * UsingDefaultRetryConfiguration through a factory. Both parts must be non-null, and the
 * properties are set only by the constructor.
 */
using System;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public class RetrySetup : IRetrySetup
    {
        public RetrySetup(IRetryExecutor retryExecutor, IRetryConfigurationEditor retryConfigurationEditor)
        {
            if (retryExecutor == null)
                throw new ArgumentNullException("retryExecutor");
            if (retryConfigurationEditor == null)
                throw new ArgumentNullException("retryConfigurationEditor");

            this.RetryExecutor = retryExecutor;
            this.RetryConfigurationEditor = retryConfigurationEditor;
        }

        public IRetryExecutor RetryExecutor { get; private set; }
        public IRetryConfigurationEditor RetryConfigurationEditor { get; private set; }
    }
}
