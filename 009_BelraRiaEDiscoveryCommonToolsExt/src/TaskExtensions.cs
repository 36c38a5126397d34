using System;
using System.Threading.Tasks;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    /// <summary>Task extension methods.</summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Task which completes immediately and synchronously.
        /// It's important to always use the same completed task here and not call
        /// TaskCompletionSource.SetResult every time. This saves memory since we don't create a new
        /// task each time.
        /// </summary>
        private static readonly TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// Continue task with TaskContinuationOptions.ExecuteSynchronously
        /// </summary>
        /// <param name="task"> extended Task.</param>
        /// <param name="action">The action.</param>
        /// <param name="additionalOptions">Options to add to the default Options</param>
        /// <remarks>
        /// Tasks are neat. You can make a bunch of them, chain them together, and let the thread
        /// pool figure out how to use the available operating system threads in the most efficient
        /// way to execute the tasks. However, when we create a task that can be executed, and we
        /// want to invoke the task's continuation right away, we start doing a significant amount
        /// of work. First, we internally signal the ManualResetEvent that is cached inside the
        /// task, forcing an expensive transition from user-mode code to the kernel. Then internally
        /// we end up calling ThreadPool.QueueUserWorkItem, which does some work before invoking
        /// your callback, not to mention Task.Factory.StartNew has to wrap the work in a task. The
        /// Task.Factory.StartNew wrapper is unneeded since it's for a continuation, not possibly
        /// waited on.  It also goes on to the thread pool first requiring a kernel transition and
        /// then getting back into user mode. By using TaskContinutationOptions.ExecuteSynchronously
        /// we can avoid much of these. This will synchronously execute the work on the thread doing
        /// the task construction, without the kernel transition and extra overhead, and without
        /// having to wrap the work in a task.
        /// </remarks>
        /// <returns>
        /// a Task
        /// </returns>
        public static Task ContinueWithSync(this Task task, Action action, TaskContinuationOptions additionalOptions = TaskContinuationOptions.None)
        {
            // The continuation is skipped when the task faults or is cancelled. In that case the
            // returned task ends up cancelled rather than faulted, so the original exception is
            // not passed on through it.
            return task.ContinueWith(
                _ => action(),
                TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously | additionalOptions);
        }

        /// <summary>
        /// Continue task with TaskContinuationOptions.ExecuteSynchronously
        /// </summary>
        /// <typeparam name="T">The type of the object the task returns</typeparam>
        /// <param name="task">The task</param>
        /// <param name="action">The action</param>
        /// <returns></returns>
        public static Task ContinueWithSync<T>(this Task<T> task, Action<T> action)
        {
            return task.ContinueWith(
                t => action(t.Result),
                TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Continue task with TaskContinuationOptions.ExecuteSynchronously
        /// </summary>
        /// <typeparam name="T">The type of the object the task returns</typeparam>
        /// <typeparam name="TR">The type of the object the task return in the continueWith</typeparam>
        /// <param name="task">The task</param>
        /// <param name="action">The action</param>
        /// <returns></returns>
        public static Task<TR> ContinueWithSync<T, TR>(this Task<T> task, Func<T, TR> action)
        {
            return task.ContinueWith(
                t => action(t.Result),
                TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Calls an empty ContinueWith function
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        public static Task DummyContinueWith(this Task task)
        {
            // No options are passed, so this continuation runs for every outcome. That lets
            // callers wait without seeing the original task's exception.
            return task.ContinueWith(_ => { });
        }

        /// <summary>
        /// The shared task is completed once, here, and is never reset, so every read of
        /// SuccessTask returns the same finished task.
        /// </summary>
        static TaskExtensions()
        {
            taskCompletionSource = new TaskCompletionSource<bool>();
            // The result value true is never read; only the completed state matters.
            taskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Gets a Task already completed
        /// </summary>
        /// <value>The success task.</value>
        public static Task SuccessTask
        {
            get
            {
                return taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// Gets a completed Task passing as Result 
        /// the value on which this method is called
        /// </summary>
        /// <typeparam name="T">The type of the object the task will return</typeparam>
        /// <param name="result"></param>
        public static Task<T> ToCompletedTask<T>(this T result)
        {
            // A new task is created on every call, unlike SuccessTask which reuses one.
            TaskCompletionSource<T> tc = new TaskCompletionSource<T>();
            tc.SetResult(result);

            return tc.Task;
        }
    }
}
