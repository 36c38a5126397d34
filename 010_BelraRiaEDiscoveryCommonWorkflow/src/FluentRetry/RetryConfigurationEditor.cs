/*
 * Mutable fluent builder over a private RetryConfiguration. The constructor copies the source
 * settings, each With* call overwrites one field of that same copy and returns the editor itself,
 * and Export hands out a fresh copy, so later edits never reach configurations already exported.
 * The copy also carries a precompiled retry predicate when the source or the two-argument
 * WithRetryPredicate supplies one; the one-argument overload clears it so it cannot disagree with
 * a new expression. Because the editor changes in place, every holder of the same editor instance
 * sees each edit.
 */
using System;
using System.Threading;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public class RetryConfigurationEditor : IRetryConfigurationEditor, IOptimizedRetryConfigurationSetup<IRetryConfigurationEditor>
    {
        /// <summary>
        /// Working copy owned by this editor; it is never handed out directly, only through Export
        /// snapshots.
        /// </summary>
        private readonly RetryConfiguration configuration;

        public RetryConfigurationEditor(IRetryConfiguration source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // Copying rather than keeping the source means edits never alter the passed-in
            // configuration, even when it is itself a RetryConfiguration.
            configuration = new RetryConfiguration(source);
        }

        /// <summary>
        /// Like every With* method here, this writes into the working copy and returns this, so
        /// chained calls all act on one editor. No value is validated: a negative attempts count or
        /// a zero timeout is stored as given.
        /// </summary>
        public IRetryConfigurationEditor WithDescription(string description)
        {
            configuration.DescriptionInternal = description;
            return this;
        }

        public IRetryConfigurationEditor WithMaxAttemptsCount(int maxAttemptsCount)
        {
            configuration.MaxAttemptsCountInternal = maxAttemptsCount;
            return this;
        }

        public IRetryConfigurationEditor WithIncreasingRetryDelayInitialValue(TimeSpan startRetryDelay)
        {
            configuration.StartRetryDelayInternal = startRetryDelay;
            return this;
        }

        public IRetryConfigurationEditor WithIncreasingRetryDelayMaxValue(TimeSpan maxRetryDelay)
        {
            configuration.MaxRetryDelayInternal = maxRetryDelay;
            return this;
        }

        public IRetryConfigurationEditor WithTimeout(TimeSpan timeout)
        {
            configuration.TimeoutInternal = timeout;
            return this;
        }

        public IRetryConfigurationEditor WithCancellationToken(CancellationToken cancellationToken)
        {
            configuration.CancellationTokenInternal = cancellationToken;
            return this;
        }

        public IRetryConfigurationEditor WithThrowIfInTransaction(bool throwIfInTransaction)
        {
            configuration.ThrowIfInTransactionInternal = throwIfInTransaction;
            return this;
        }

        public IRetryConfigurationEditor WithTraverseInnerExceptions(Retry.RetryPredicateTraverseOptions traverseInnerExceptions)
        {
            configuration.TraverseInnerExceptionsInternal = traverseInnerExceptions;
            return this;
        }

        public IRetryConfigurationEditor WithRetryPredicate(Expression<Func<Exception, int, Boolean>> retryPredicate)
        {
            configuration.RetryPredicateInternal = retryPredicate;
            // Clearing the compiled delegate keeps it from describing an older expression;
            // RetryExecutor then compiles the new expression lazily when it needs it.
            configuration.CompiledRetryPredicateInternal = null;
            return this;
        }

        public IRetryConfigurationEditor WithFailedAttemptHandler(Action<Exception, int> failedAttemptHandler)
        {
            configuration.FailedAttemptHandlerInternal = failedAttemptHandler;
            return this;
        }

        public IRetryConfigurationEditor WithFailedRetryHandler(Action<Exception> failedRetryHandler)
        {
            configuration.FailedRetryHandlerInternal = failedRetryHandler;
            return this;
        }

        /// <summary>
        /// The caller must pass a delegate that behaves like the expression: RetryExecutor runs
        /// only the delegate, while ConvertToString and ConfigurationEquals look only at the
        /// expression.
        /// </summary>
        public IRetryConfigurationEditor WithRetryPredicate(Expression<Func<Exception, int, Boolean>> retryPredicate, Func<Exception, int, Boolean> compiledRetryPredicate)
        {
            configuration.RetryPredicateInternal = retryPredicate;
            configuration.CompiledRetryPredicateInternal = compiledRetryPredicate;
            return this;
        }

        public IRetryConfiguration Export()
        {
            // Snapshot: editing the editor after Export leaves the exported object unchanged,
            // though expressions and delegates are shared by reference.
            return new RetryConfiguration(configuration);
        }

        /// <summary>
        /// Serves both as the editor's working copy and as exported snapshots; the internal setters
        /// are reachable only from the editor, while the interface exposes read-only getters.
        /// </summary>
        private class RetryConfiguration : IOptimizedRetryConfiguration
        {
            internal String DescriptionInternal { get; set; }
            internal Int32 MaxAttemptsCountInternal { get; set; }
            internal TimeSpan StartRetryDelayInternal { get; set; }
            internal TimeSpan MaxRetryDelayInternal { get; set; }
            internal TimeSpan TimeoutInternal { get; set; }
            internal CancellationToken CancellationTokenInternal { get; set; }
            internal Boolean ThrowIfInTransactionInternal { get; set; }
            internal Retry.RetryPredicateTraverseOptions TraverseInnerExceptionsInternal { get; set; }
            internal Expression<Func<Exception, int, Boolean>> RetryPredicateInternal { get; set; }
            internal Func<Exception, int, Boolean> CompiledRetryPredicateInternal { get; set; }
            internal Action<Exception, int> FailedAttemptHandlerInternal { get; set; }
            internal Action<Exception> FailedRetryHandlerInternal { get; set; }

            public RetryConfiguration(IRetryConfiguration source)
            {
                if (source == null)
                    throw new ArgumentNullException("source");

                DescriptionInternal = source.Description;
                MaxAttemptsCountInternal = source.MaxAttemptsCount;
                StartRetryDelayInternal = source.StartRetryDelay;
                MaxRetryDelayInternal = source.MaxRetryDelay;
                TimeoutInternal = source.Timeout;
                CancellationTokenInternal = source.CancellationToken;
                ThrowIfInTransactionInternal = source.ThrowIfInTransaction;
                TraverseInnerExceptionsInternal = source.TraverseInnerExceptions;
                RetryPredicateInternal = source.RetryPredicate;
                FailedAttemptHandlerInternal = source.FailedAttemptHandler;
                FailedRetryHandlerInternal = source.FailedRetryHandler;

                // For a plain IRetryConfiguration source, CompiledRetryPredicateInternal stays
                // null, which makes RetryExecutor fall back to compiling RetryPredicate.
                var optSource = source as IOptimizedRetryConfiguration;
                if (optSource != null)
                {
                    CompiledRetryPredicateInternal = optSource.CompiledRetryPredicate;
                }
            }

            public String Description
            {
                get { return DescriptionInternal; }
            }

            public Int32 MaxAttemptsCount
            {
                get { return MaxAttemptsCountInternal; }
            }

            public TimeSpan StartRetryDelay
            {
                get { return StartRetryDelayInternal; }
            }

            public TimeSpan MaxRetryDelay
            {
                get { return MaxRetryDelayInternal; }
            }

            public TimeSpan Timeout
            {
                get { return TimeoutInternal; }
            }

            public CancellationToken CancellationToken
            {
                get { return CancellationTokenInternal; }
            }

            public Boolean ThrowIfInTransaction
            {
                get { return ThrowIfInTransactionInternal; }
            }

            public Retry.RetryPredicateTraverseOptions TraverseInnerExceptions
            {
                get { return TraverseInnerExceptionsInternal; }
            }

            public Expression<Func<Exception, int, Boolean>> RetryPredicate
            {
                get { return RetryPredicateInternal; }
            }

            public Action<Exception, int> FailedAttemptHandler
            {
                get { return FailedAttemptHandlerInternal; }
            }

            public Action<Exception> FailedRetryHandler
            {
                get { return FailedRetryHandlerInternal; }
            }

            /// <summary>
            /// Formats through the ConvertToString extension, which leaves out the compiled
            /// predicate.
            /// </summary>
            public override String ToString()
            {
                return this.ConvertToString();
            }

            public Func<Exception, int, Boolean> CompiledRetryPredicate
            {
                get { return CompiledRetryPredicateInternal; }
            }

            /// <summary>
            /// Equality ignores CompiledRetryPredicate: two configurations with equal expressions
            /// but different compiled delegates compare equal.
            /// </summary>
            public Boolean Equals(IRetryConfiguration other)
            {
                return this.ConfigurationEquals(other);
            }
        }
    }
}
