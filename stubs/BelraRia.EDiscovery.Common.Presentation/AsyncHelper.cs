// Stand-in for the platform's WPF controls library (Common.Presentation): lets queued dispatcher
// work run while the caller waits on the UI thread.
using System.Windows.Threading;

namespace BelraRia.EDiscovery.Common.Presentation
{
    public static class AsyncHelper
    {
        /// <summary>
        /// Runs the current dispatcher until everything queued above background priority is done.
        /// </summary>
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }),
                frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
