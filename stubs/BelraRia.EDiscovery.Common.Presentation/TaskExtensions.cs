// Stand-in for the platform's WPF controls library (Common.Presentation): starting a task without
// awaiting it.
using System.Diagnostics;
using System.Threading.Tasks;

namespace BelraRia.EDiscovery.Common.Presentation
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the task run on; a fault is observed and traced instead of being lost.
        /// </summary>
        public static void FireAndForget(this Task task)
        {
            task.ContinueWith(t => Trace.TraceError(t.Exception.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
