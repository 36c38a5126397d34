/*
 * Helpers behind the public retry extensions. They pair each predicate expression with an
 * equivalent compiled delegate, install both on a setup before setting the traverse option, and
 * adapt actions to Func<Void> forms for the executors.
 */
using System;
using System.Linq.Expressions;

namespace BelraRia.EDiscovery.Common.Workflow.FluentRetry
{
    internal static class RetryExtensionsInternal
    {
        #region Implementation helpers

        // Composite predicates

        public static TSource WithThrowImmediatelyOnInternal<TException, TSource>(this TSource source, bool traverseInnerExceptions = true)
            where TException : Exception
            where TSource : IRetryConfigurationSetup<TSource>
        {
            // The expression and the method group call the same IsNotTypeOf method, so the
            // interpreted and compiled forms agree; traversing uses
            // WithExceptionAndAllInnerExceptions.
            return
                ApplyRetryPredicateWithPossibleOptimization(
                    source,
                    (e, i) => Retry.IsNotTypeOf<TException>(e, i),
                    Retry.IsNotTypeOf<TException>,
                    traverseInnerExceptions ?
                    Retry.RetryPredicateTraverseOptions.WithExceptionAndAllInnerExceptions :
                    Retry.RetryPredicateTraverseOptions.TopLevelOnly
                );
        }

        public static TSource WithThrowImmediatelyOnInternal<TException1, TException2, TSource>(this TSource source, bool traverseInnerExceptions = true)
            where TException1 : Exception
            where TException2 : Exception
            where TSource : IRetryConfigurationSetup<TSource>
        {
            return
                ApplyRetryPredicateWithPossibleOptimization(
                    source,
                    (e, i) => Retry.IsNotTypeOf<TException1, TException2>(e, i),
                    Retry.IsNotTypeOf<TException1, TException2>,
                    traverseInnerExceptions ?
                    Retry.RetryPredicateTraverseOptions.WithExceptionAndAllInnerExceptions :
                    Retry.RetryPredicateTraverseOptions.TopLevelOnly
                );
        }

        public static TSource WithRetryOnlyOnInternal<TException, TSource>(this TSource source, bool traverseInnerExceptions = true) where TException : Exception where TSource : IRetryConfigurationSetup<TSource>
        {
            // Built by hand as the tree for (e, i) => e is TException; i is unused but required by
            // the Func<Exception, int, Boolean> shape.
            var e = Expression.Parameter(typeof(Exception), "e");
            var i = Expression.Parameter(typeof(Int32), "i");
            var retryPredicate = Expression.Lambda<Func<Exception, int, Boolean>>(Expression.TypeIs(e, typeof(TException)), e, i);

            // Compiled twin of the tree above, so optimized setups skip Compile; the two must stay
            // equivalent.
            Func<Exception, int, Boolean> retryPredicateCompiled = (e0, i0) => e0 is TException;

            return
                ApplyRetryPredicateWithPossibleOptimization(
                    source,
                    retryPredicate,
                    retryPredicateCompiled,
                    traverseInnerExceptions ?
                    Retry.RetryPredicateTraverseOptions.WithExceptionOrAnyInnerException :
                    Retry.RetryPredicateTraverseOptions.TopLevelOnly
                );
        }

        // Implementation helpers

        public static TSource ApplyRetryPredicateWithPossibleOptimization<TSource>(
            IRetryConfigurationSetup<TSource> source,
            Expression<Func<Exception, Int32, Boolean>> retryPredicate,
            Func<Exception, Int32, Boolean> retryPredicateCompiled,
            Retry.RetryPredicateTraverseOptions traverseInnerExceptionsOption
        ) where TSource : IRetryConfigurationSetup<TSource>
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // The cast succeeds for RetryConfigurationEditor and for the RetryableBase wrappers;
            // any other setup gets only the expression, and the delegate is dropped.
            var srcOptimized = source as IOptimizedRetryConfigurationSetup<TSource>;
            // Results are reassigned because a setup may return a new instance. The predicate is
            // set before the traverse option, and both overwrite earlier values.
            source = srcOptimized != null ?
                     srcOptimized.WithRetryPredicate(retryPredicate, retryPredicateCompiled) :
                     source.WithRetryPredicate(retryPredicate);

            return source.WithTraverseInnerExceptions(traverseInnerExceptionsOption);
        }

        /// <summary>
        /// Returns null as the Void result; for a null action it throws ArgumentNullException at
        /// call time.
        /// </summary>
        public static Void ExecuteAction(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            action();
            return null;
        }

        public static Expression<Func<Void>> ConvertToVoidFunctor(Expression<Action> action)
        {
            // A block's value is its last expression, so the invocation runs first and the lambda
            // yields null typed as Void, matching Func<Void>.
            return Expression.Lambda<Func<Void>>(
                Expression.Block(Expression.Invoke(action), Expression.Convert(Expression.Constant(null), typeof(Void)))
            );
        }

        public static Func<Void> GetExecuteActionFunctor(Action action)
        {
            // Captures the action; its null check runs only when the functor is invoked.
            return () => ExecuteAction(action);
        }

        #endregion
    }
}
