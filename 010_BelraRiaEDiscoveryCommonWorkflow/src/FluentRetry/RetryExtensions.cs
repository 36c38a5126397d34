/*
 * Fluent entry points that turn a delegate, an action, or their expression-tree forms into an
 * IRetryable whose settings can be chained and which runs under retry when Retry() is called.
 * UsingDefaultRetryConfiguration asks a factory for an IRetrySetup, and the wrapper keeps its
 * executor and editor. Each With* call is forwarded to the editor, and Retry() exports a
 * configuration snapshot and passes it, with the function, to the executor. Actions are adapted to
 * Func<Void> forms returning null, so one code path serves both. Further helpers install common
 * retry predicates, format and compare configurations, and build predicate expressions.
 */
using System;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    public static class RetryExtensions
    {
        /// <summary>
        /// Holds the executor and the current editor. configEditor is reassigned after each
        /// forwarded call, so editors that return a new instance instead of themselves are still
        /// followed.
        /// </summary>
        internal abstract class RetryableBase<TResult> : IRetryable<TResult>, IOptimizedRetryConfigurationSetup<IRetryable<TResult>>
        {
            private readonly IRetryExecutor executor;
            private IRetryConfigurationEditor configEditor;

            protected RetryableBase(IRetryExecutor executor, IRetryConfigurationEditor configEditor)
            {
                if (executor == null)
                    throw new ArgumentNullException("executor");
                if (configEditor == null)
                    throw new ArgumentNullException("configEditor");

                this.executor = executor;
                this.configEditor = configEditor;
            }

            protected IRetryExecutor Executor
            {
                get { return executor; }
            }

            protected IRetryConfigurationEditor ConfigEditor
            {
                get { return configEditor; }
            }

            /// <summary>
            /// Used only by the two-argument WithRetryPredicate; it throws NotSupportedException
            /// when the editor does not implement the optimized setup.
            /// </summary>
            protected IOptimizedRetryConfigurationSetup<IRetryConfigurationEditor> OptimizedConfigCreator
            {
                get
                {
                    var optCreator = configEditor as IOptimizedRetryConfigurationSetup<IRetryConfigurationEditor>;
                    if (optCreator == null)
                        throw new NotSupportedException();

                    return optCreator;
                }
            }

            /// <summary>
            /// Forwarders return the wrapper rather than the editor, so a chain stays typed as
            /// IRetryable&lt;TResult&gt; and can end in Retry().
            /// </summary>
            public IRetryable<TResult> WithDescription(string description)
            {
                configEditor = configEditor.WithDescription(description);
                return this;
            }

            public IRetryable<TResult> WithMaxAttemptsCount(int maxAttemptsCount)
            {
                configEditor = configEditor.WithMaxAttemptsCount(maxAttemptsCount);
                return this;
            }

            public IRetryable<TResult> WithIncreasingRetryDelayInitialValue(TimeSpan startRetryDelay)
            {
                configEditor = configEditor.WithIncreasingRetryDelayInitialValue(startRetryDelay);
                return this;
            }

            public IRetryable<TResult> WithIncreasingRetryDelayMaxValue(TimeSpan maxRetryDelay)
            {
                configEditor = configEditor.WithIncreasingRetryDelayMaxValue(maxRetryDelay);
                return this;
            }

            public IRetryable<TResult> WithTimeout(TimeSpan timeout)
            {
                configEditor = configEditor.WithTimeout(timeout);
                return this;
            }

            public IRetryable<TResult> WithCancellationToken(System.Threading.CancellationToken cancellationToken)
            {
                configEditor = configEditor.WithCancellationToken(cancellationToken);
                return this;
            }

            public IRetryable<TResult> WithThrowIfInTransaction(bool throwIfInTransaction)
            {
                configEditor = configEditor.WithThrowIfInTransaction(throwIfInTransaction);
                return this;
            }

            public IRetryable<TResult> WithTraverseInnerExceptions(Retry.RetryPredicateTraverseOptions traverseInnerExceptions)
            {
                configEditor = configEditor.WithTraverseInnerExceptions(traverseInnerExceptions);
                return this;
            }

            public IRetryable<TResult> WithRetryPredicate(Expression<Func<Exception, int, Boolean>> retryPredicate)
            {
                configEditor = configEditor.WithRetryPredicate(retryPredicate);
                return this;
            }

            public IRetryable<TResult> WithFailedAttemptHandler(Action<Exception, int> failedAttemptHandler)
            {
                configEditor = configEditor.WithFailedAttemptHandler(failedAttemptHandler);
                return this;
            }

            public IRetryable<TResult> WithFailedRetryHandler(Action<Exception> failedRetryHandler)
            {
                configEditor = configEditor.WithFailedRetryHandler(failedRetryHandler);
                return this;
            }

            /// <summary>
            /// Because RetryableBase implements the optimized setup,
            /// ApplyRetryPredicateWithPossibleOptimization takes this path for these wrappers.
            /// WithThrowImmediatelyOn, WithRetryOnlyOn and WithRetryOnlyOnSqlDeadlock on them
            /// therefore need an editor implementing IOptimizedRetryConfigurationSetup, or they
            /// throw NotSupportedException.
            /// </summary>
            public IRetryable<TResult> WithRetryPredicate(Expression<Func<Exception, int, Boolean>> retryPredicate, Func<Exception, int, Boolean> compiledRetryPredicate)
            {
                configEditor = OptimizedConfigCreator.WithRetryPredicate(retryPredicate, compiledRetryPredicate);
                return this;
            }

            public abstract TResult Retry();
        }

        private class RetryableFunc<TResult> : RetryableBase<TResult>
        {
            private readonly Func<TResult> function;

            public RetryableFunc(IRetryExecutor executor, Func<TResult> function, IRetryConfigurationEditor configEditor)
                : base(executor, configEditor)
            {
                if (function == null)
                    throw new ArgumentNullException("function");

                this.function = function;
            }

            /// <summary>
            /// Exporting on each call means the run sees the settings as they are now; calling
            /// Retry() twice runs the function again under a fresh snapshot.
            /// </summary>
            public override TResult Retry()
            {
                return Executor.Execute(function, ConfigEditor.Export());
            }
        }

        /// <summary>
        /// Adapts the action into a Func&lt;Void&gt; returning null. A null action is not rejected
        /// at construction, because the wrapping lambda itself is non-null; ExecuteAction rejects
        /// it only when the function runs.
        /// </summary>
        private class RetryableAction : RetryableFunc<Void>
        {
            public RetryableAction(IRetryExecutor executor, Action action, IRetryConfigurationEditor configEditor)
                : base(executor, RetryExtensionsInternal.GetExecuteActionFunctor(action), configEditor)
            {
            }
        }

        private class RetryableFuncExpression<TResult> : RetryableBase<TResult>
        {
            private readonly Expression<Func<TResult>> function;

            public RetryableFuncExpression(IRetryExecutor executor, Expression<Func<TResult>> function, IRetryConfigurationEditor configEditor)
                : base(executor, configEditor)
            {
                if (function == null)
                    throw new ArgumentNullException("function");

                this.function = function;
            }

            public override TResult Retry()
            {
                // Goes to the expression overload of Execute, which compiles the function on every
                // Retry() call.
                return Executor.Execute(function, ConfigEditor.Export());
            }
        }

        /// <summary>
        /// Turns the action expression into an Expression&lt;Func&lt;Void&gt;&gt; so that the
        /// executor's expression overload can compile it.
        /// </summary>
        private class RetryableActionExpression : RetryableFuncExpression<Void>
        {
            public RetryableActionExpression(IRetryExecutor executor, Expression<Action> action, IRetryConfigurationEditor configEditor)
                : base(executor, RetryExtensionsInternal.ConvertToVoidFunctor(action), configEditor)
            {
            }
        }

        public static Func<IRetryExecutor> RetryExecutorFactory
        {
            // Each read returns a new lambda, and each call of it builds a separate RetryExecutor,
            // so no instance is shared.
            get { return () => new RetryExecutor(); }
        }

        /// <summary>
        /// The factory runs once per wrapper, and the wrapper edits the setup's editor directly. A
        /// factory that hands the same RetryConfigurationEditor to several wrappers shares those
        /// edits among them.
        /// </summary>
        public static IRetryable<TResult> UsingDefaultRetryConfiguration<TResult>(this Func<TResult> source, Func<IRetrySetup> retrySetupFactory)
        {
            if (retrySetupFactory == null)
                throw new ArgumentNullException("retrySetupFactory");

            var retrySetup = retrySetupFactory();

            // A null source throws ArgumentNullException from the RetryableFunc constructor.
            return new RetryableFunc<TResult>(retrySetup.RetryExecutor, source, retrySetup.RetryConfigurationEditor);
        }

        public static IRetryable<Void> UsingDefaultRetryConfiguration(this Action source, Func<IRetrySetup> retrySetupFactory)
        {
            if (retrySetupFactory == null)
                throw new ArgumentNullException("retrySetupFactory");

            var retrySetup = retrySetupFactory();

            return new RetryableAction(retrySetup.RetryExecutor, source, retrySetup.RetryConfigurationEditor);
        }

        public static IRetryable<TResult> UsingDefaultRetryConfiguration<TResult>(this Expression<Func<TResult>> source, Func<IRetrySetup> retrySetupFactory)
        {
            if (retrySetupFactory == null)
                throw new ArgumentNullException("retrySetupFactory");

            var retrySetup = retrySetupFactory();

            return new RetryableFuncExpression<TResult>(retrySetup.RetryExecutor, source, retrySetup.RetryConfigurationEditor);
        }

        public static IRetryable<Void> UsingDefaultRetryConfiguration(this Expression<Action> source, Func<IRetrySetup> retrySetupFactory)
        {
            if (retrySetupFactory == null)
                throw new ArgumentNullException("retrySetupFactory");

            var retrySetup = retrySetupFactory();

            return new RetryableActionExpression(retrySetup.RetryExecutor, source, retrySetup.RetryConfigurationEditor);
        }
        
        /// <summary>
        /// Installs Retry.IsNotTypeOf&lt;TException&gt; as the predicate, replacing any earlier
        /// predicate and traverse option. The flag picks WithExceptionAndAllInnerExceptions, or
        /// TopLevelOnly when it is false.
        /// </summary>
        public static IRetryable<TResult> WithThrowImmediatelyOn<TException, TResult>(this IRetryable<TResult> source, bool traverseInnerExceptions = true) where TException : Exception
        {
            return source.WithThrowImmediatelyOnInternal<TException, IRetryable<TResult>>(traverseInnerExceptions);
        }

        public static IRetryable<Void> WithThrowImmediatelyOn<TException>(this IRetryable<Void> source, bool traverseInnerExceptions = true) where TException : Exception
        {
            return source.WithThrowImmediatelyOnInternal<TException, IRetryable<Void>>(traverseInnerExceptions);
        }

        /// <summary>
        /// Two-type variant of the same, using Retry.IsNotTypeOf&lt;TException1, TException2&gt;.
        /// </summary>
        public static IRetryable<TResult> WithThrowImmediatelyOn<TException1, TException2, TResult>(this IRetryable<TResult> source, bool traverseInnerExceptions = true)
            where TException1 : Exception
            where TException2 : Exception
        {
            return source.WithThrowImmediatelyOnInternal<TException1, TException2, IRetryable<TResult>>(traverseInnerExceptions);
        }

        public static IRetryable<Void> WithThrowImmediatelyOn<TException1, TException2>(this IRetryable<Void> source, bool traverseInnerExceptions = true)
            where TException1 : Exception
            where TException2 : Exception
        {
            return source.WithThrowImmediatelyOnInternal<TException1, TException2, IRetryable<Void>>(traverseInnerExceptions);
        }

        /// <summary>
        /// Installs an "is TException" predicate, replacing any earlier predicate, and the flag
        /// picks WithExceptionOrAnyInnerException rather than the option used by
        /// WithThrowImmediatelyOn. Example: for WithRetryOnlyOn&lt;TimeoutException, int&gt;(), the
        /// predicate returns true for a TimeoutException and false for an ArgumentException.
        /// </summary>
        public static IRetryable<TResult> WithRetryOnlyOn<TException, TResult>(this IRetryable<TResult> source, bool traverseInnerExceptions = true) where TException : Exception
        {
            return source.WithRetryOnlyOnInternal<TException, IRetryable<TResult>>(traverseInnerExceptions);
        }

        public static IRetryable<Void> WithRetryOnlyOn<TException>(this IRetryable<Void> source, bool traverseInnerExceptions = true) where TException : Exception
        {
            return source.WithRetryOnlyOnInternal<TException, IRetryable<Void>>(traverseInnerExceptions);
        }

        /// <summary>
        /// The expression and the delegate both call Retry.IsSqlDeadlockException, so the compiled
        /// form matches the interpreted one. Being generic over TSource, this works on editors as
        /// well as on IRetryable wrappers.
        /// </summary>
        public static TSource WithRetryOnlyOnSqlDeadlock<TSource>(this TSource source, bool traverseInnerExceptions = true) where TSource : IRetryConfigurationSetup<TSource>
        {
            return
                RetryExtensionsInternal.ApplyRetryPredicateWithPossibleOptimization(
                    source,
                    (e, i) => Retry.IsSqlDeadlockException(e, i),
                    Retry.IsSqlDeadlockException,
                    traverseInnerExceptions ?
                    Retry.RetryPredicateTraverseOptions.WithExceptionOrAnyInnerException :
                    Retry.RetryPredicateTraverseOptions.TopLevelOnly
                );
        }

        public static TSource WithUnlimitedAttempts<TSource>(this TSource source) where TSource : IRetryConfigurationSetup<TSource>
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // Int32.MaxValue is the largest count the setting can hold; like any other value, it
            // replaces what was set before.
            return source.WithMaxAttemptsCount(Int32.MaxValue);
        }

        public static String ConvertToString(this IRetryConfiguration config)
        {
            if (config == null)
                return null;

            var bld = new System.Text.StringBuilder();
            bld.Append("{ ");
            bld.Append("CancellationToken: " + (config.CancellationToken == System.Threading.CancellationToken.None ? "<none>" : "<specified>"));
            bld.Append(", Description: " + config.Description);
            bld.Append(", FailedAttemptHandler: " + (config.FailedAttemptHandler == null ? "<none>" : "<specified>"));
            bld.Append(", FailedRetryHandler: " + (config.FailedRetryHandler == null ? "<none>" : "<specified>"));
            bld.Append(String.Format(", {0}: {1}", "MaxAttemptsCount", config.MaxAttemptsCount));
            bld.Append(String.Format(", {0}: {1}", "MaxRetryDelay", config.MaxRetryDelay));
            bld.Append(", RetryPredicate: " + (config.RetryPredicate?.ToString() ?? "<none>"));
            bld.Append(String.Format(", {0}: {1}", "StartRetryDelay", config.StartRetryDelay));
            bld.Append(String.Format(", {0}: {1}", "ThrowIfInTransaction", config.ThrowIfInTransaction));
            bld.Append(String.Format(", {0}: {1}", "Timeout", config.Timeout));
            bld.Append(String.Format(", {0}: {1}", "TraverseInnerExceptions", config.TraverseInnerExceptions));
            bld.Append(" }");

            return bld.ToString();
        }

        /// <summary>
        /// The same reference, including two nulls, is equal; a single null is not. Handlers use
        /// delegate equality (same method and target), the token uses its == operator, and
        /// predicates use ExpressionComparer.ExpressionsEqual from Neleus.LambdaCompare;
        /// CompiledRetryPredicate is not compared.
        /// </summary>
        public static Boolean ConfigurationEquals(this IRetryConfiguration source, IRetryConfiguration other)
        {
            if (Object.ReferenceEquals(source, other))
                return true;
            if (source == null || other == null)
                return false;

            return
                source.CancellationToken == other.CancellationToken &&
                source.Description == other.Description &&
                source.FailedAttemptHandler == other.FailedAttemptHandler &&
                source.FailedRetryHandler == other.FailedRetryHandler &&
                source.MaxAttemptsCount == other.MaxAttemptsCount &&
                source.MaxRetryDelay == other.MaxRetryDelay &&
                Neleus.LambdaCompare.ExpressionComparer.ExpressionsEqual(source.RetryPredicate, other.RetryPredicate) &&
                source.StartRetryDelay == other.StartRetryDelay &&
                source.ThrowIfInTransaction == other.ThrowIfInTransaction &&
                source.Timeout == other.Timeout &&
                source.TraverseInnerExceptions == other.TraverseInnerExceptions;
        }

        // Composite predicates
        
        public static Expression<Func<Exception, int, Boolean>> IsNotTypeOf<TEx1>() where TEx1 : Exception
        {
            // These builders return expressions only, so setting one through the one-argument
            // WithRetryPredicate leaves no compiled delegate, and RetryExecutor compiles it
            // lazily.
            return (e, i) => Retry.IsNotTypeOf<TEx1>(e, i);
        }

        public static Expression<Func<Exception, int, Boolean>> IsNotTypeOf<TEx1, TEx2>()
            where TEx1 : Exception
            where TEx2 : Exception
        {
            return (e, i) => Retry.IsNotTypeOf<TEx1, TEx2>(e, i);
        }

        public static Expression<Func<Exception, int, Boolean>> IsSqlDeadlockException()
        {
            // Same call as the predicate of WithRetryOnlyOnSqlDeadlock, but this one sets no
            // traverse option.
            return (e, i) => Retry.IsSqlDeadlockException(e, i);
        }
    }
}
