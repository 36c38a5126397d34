/*
 * Samples one performance counter on a timer and keeps recent readings for averaging. The
 * constructor resolves the counter by category, instance and name, then starts a non-repeating
 * timer. Each tick reads a value, queues it and restarts the timer, so ticks never overlap.
 * Subclasses choose how instance names match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools
{
	public class PerformanceCounterBase : IDisposable
	{
		private readonly PerformanceCounter counter;
		private readonly Timer timer;
		private readonly ConcurrentQueueLimited<float> values = new ConcurrentQueueLimited<float>(ValueCount);
		private const int ValueCount = 10;


		public PerformanceCounterBase(string category, string counterName, string instance, TimeSpan timeIntervalToCollectData, string machineName = ".")
		{
			// Single throws unless exactly one category and exactly one instance match.
			var targetInstance = PerformanceCounterCategory.GetCategories(machineName).Single(c => c.CategoryName == category)
				.GetInstanceNames().Single(i => InstancePredicate(i, instance));
			counter = PerformanceCounterCategory.GetCategories(machineName).Single(c => c.CategoryName == category).GetCounters(targetInstance).Single(c => c.CounterName == counterName);
			
			timer = new Timer();
			timer.Elapsed += Next;
			timer.AutoReset = false;
			// Ten samples span the window, so 10 seconds gives a 1000 ms interval.
			timer.Interval = timeIntervalToCollectData.TotalMilliseconds / ValueCount;
			timer.Start();
		}

		private void Next(object sender, ElapsedEventArgs e)
		{
			try
			{
				var counterValue = counter.NextValue();
				values.Enqueue(counterValue);
			}
			finally
			{
				// Restarting in finally keeps sampling even when NextValue throws.
				timer.Start();
			}
		}

		public IEnumerable<float> CounterValues => values;

		/// <summary>
		/// DefaultIfEmpty makes this 0 before the first sample arrives.
		/// </summary>
		public float AverageValue => CounterValues.DefaultIfEmpty().Average();

		public void Dispose()
		{
			timer.Dispose();
			counter.DisposeSafe();
		}


		protected virtual bool InstancePredicate(string instance, string targetInstance) => string.Equals(instance, targetInstance, StringComparison.InvariantCulture);
	}
}
