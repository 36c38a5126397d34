/*
 * Runs an action again and again until it succeeds. The attempt count and the pause between
 * attempts sit in static fields, and InitializeRetryHelper overwrites them for every later caller
 * in the process. Failures are logged at debug level, and exceptions of the listed types stop the
 * retrying at once.
 */
using log4net;
using System;
using System.Linq;
using System.Threading;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
    public static class RetryHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RetryHelper));

        /// <summary>
        /// Defaults: three attempts, twenty seconds apart.
        /// </summary>
        private static int retryAttempts = 3;
        private static TimeSpan retryDelay = TimeSpan.FromSeconds(20);

        public static void InitializeRetryHelper(int retryAttempts, int retryDelaySeconds)
        {
            RetryHelper.retryAttempts = retryAttempts;
            retryDelay = TimeSpan.FromSeconds(retryDelaySeconds);
        }

        public static void InitializeRetryHelper(int retryAttempts, TimeSpan retryDelay)
        {
            RetryHelper.retryAttempts = retryAttempts;
            RetryHelper.retryDelay = retryDelay;
        }
        /// <summary>
        /// Execute a method with retry. If the method throws any of the provided notIgnoredExceptions they will be thrown directly and there will be no retry
        /// </summary>
        public static void ExecuteWithRetry(Action action, string description, params Type[] notIgnoredExceptions)
        {
            ExecuteWithRetry(action, retryAttempts, retryDelay, description, notIgnoredExceptions);
        }

        private static void ExecuteWithRetry(Action action, int maxRetry, TimeSpan delay, string description, params Type[] notIgnoredExceptions)
        {
            if (maxRetry < 1)
            {
                // Zero or negative attempts are rejected before the action runs, and this also
                // applies to values set through InitializeRetryHelper.
                throw new ArgumentException("maxRetry");
            }
            int failedAttempts = 0;

            while (true)
            {
                try
                {
                    action();
                    break;
                }
                catch (Exception ex)
                {
                    // Every failure is counted, so maxRetry is the total number of
                    // tries, not extra retries.
                    failedAttempts++;
                    Log.DebugFormat("{0} retry of \"{2}\" finished unsuccessfully with exception {1}", failedAttempts, ex, description);
                    if (ex.InnerException != null)
                    {
                        Log.DebugFormat("Inner exception {0}",ex.InnerException);
                        // A listed type found as the direct inner exception also ends the
                        // retrying; the rethrow keeps the outer exception and its stack.
                        if(notIgnoredExceptions.Any(nie => nie.IsInstanceOfType(ex.InnerException)))
                        {
                            throw;
                        }
                    }

                    if (notIgnoredExceptions.Any(nie => nie.IsInstanceOfType(ex)))
                    {
                        throw;
                    }
                    // With the defaults, the action runs at most three times with two 20-second
                    // sleeps, and then the last exception propagates.
                    if (failedAttempts == maxRetry)
                    {
                        throw;
                    }
                    // Thread.Sleep blocks the calling thread for the whole delay.
                    Thread.Sleep(delay);
                }
            }
        }
    }
}
