using System;
using System.Windows.Threading;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common
{
  /// <summary>
  /// Runs only the last action given, once no other has come for the delay, on the dispatcher of
  /// the thread that created the throttler (the UI thread).
  /// </summary>
  public class Throttler
  {
    private readonly DispatcherTimer timer;
    private Action pendingAction;

    public Throttler(TimeSpan delay)
    {
      timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher.CurrentDispatcher) { Interval = delay };
      timer.Tick += OnTimerTick;
    }

    public void Execute(Action action)
    {
      pendingAction = action;
      timer.Stop();
      timer.Start();
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
      timer.Stop();
      var action = pendingAction;
      pendingAction = null;
      action?.Invoke();
    }
  }
}
