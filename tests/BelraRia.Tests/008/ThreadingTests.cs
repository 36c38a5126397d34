using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using Amib.Threading;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Mef;
using BelraRia.EDiscovery.Common.Tools.SmartThreadPool;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public class ThreadingTests
	{
		[Fact]
		public void LockerTakesAllLocksOrTimesOut()
		{
			var sources = new LockSource<string>(StringComparer.OrdinalIgnoreCase);
			var first = sources.GetLocker("A");
			Assert.Same(first, sources.GetLocker("a"));
			var second = new object();
			Assert.Equal(1, Locker.LockWithTimeout(() => Monitor.IsEntered(first) && Monitor.IsEntered(second) ? 1 : 0, () => new TimeoutException(), TimeSpan.Zero, first, second));

			using (var held = new ManualResetEventSlim())
			using (var release = new ManualResetEventSlim())
			{
				var holder = new Thread(() => { lock (second) { held.Set(); release.Wait(); } });
				holder.Start();
				held.Wait();
				Assert.Throws<TimeoutException>(() => Locker.LockWithTimeout(() => 1, () => new TimeoutException(), TimeSpan.FromMilliseconds(20), first, second));
				Assert.False(Monitor.IsEntered(first));
				release.Set();
				holder.Join();
			}
		}

		[Fact]
		public void LockerRefusesValueTypeLockObjects()
		{
			var method = typeof(Locker).GetMethod(nameof(Locker.LockWithTimeout));
			Assert.Throws<ArgumentException>(() => method.MakeGenericMethod(typeof(int), typeof(int)));
		}

		[Fact]
		public void SecondWaiterTimesOutWhileFirstWaits()
		{
			var signal = new OnceSignaledEvent();
			bool firstResult = false, secondResult = true;
			var first = new Thread(() => firstResult = signal.Wait());
			first.Start();
			Thread.Sleep(50);
			var second = new Thread(() => secondResult = signal.Wait(TimeSpan.FromMilliseconds(20)));
			second.Start();
			var secondEnded = second.Join(2000);
			signal.Set();
			first.Join();
			second.Join();
			Assert.True(secondEnded && !secondResult);
			Assert.True(firstResult && signal.Wait());
		}

		[Fact]
		public void TimeOutCollectionHandsOnBatches()
		{
			var collection = new TimeOutCollection<int>(10, 2, 60000, CancellationToken.None);
			collection.Add(1);
			collection.Add(2);
			Assert.True(collection.TryAdd(3));
			Assert.Equal(3, collection.ItemsCount.ItemsCount);
			collection.CompleteAdding();
			Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3 } }, collection.Consume().Select(b => b.ToArray()));
			var timer = (Timer)typeof(TimeOutCollection<int>).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(collection);
			Assert.Throws<ObjectDisposedException>(() => timer.Change(0, 0));
		}

		[Fact]
		public void TimeOutCollectionFlushesWithinAPeriodWhileAddsContinue()
		{
			var collection = new TimeOutCollection<int>(10, 1000, 100, CancellationToken.None);
			var i = 0;
			Assert.True(CacheTests.WaitUntil(() => collection.TryConsume(out _, 0), () => collection.Add(i++)));
			collection.CompleteAdding();
		}

		private class FailedWorkItem : IWorkItemResult<int>
		{
			public int GetResult(out Exception e)
			{
				e = new InvalidOperationException("work failed");
				return 0;
			}
		}

		[Fact]
		public void WorkItemExceptionIsRethrown()
		{
			Assert.Equal("work failed", Assert.Throws<InvalidOperationException>(() => new FailedWorkItem().GetResultOrRethrowInnerException()).Message);
		}

		public interface IToolsPart { }

		private class DisposablePart : IToolsPart, IDisposable
		{
			public bool Disposed;
			public void Dispose() => Disposed = true;
		}

		[Fact]
		public void MefContainerDisposesRegisteredInstances()
		{
			var part = new DisposablePart();
			new CompositionContainer().DisposeFinallyWithRegisteredInstances(container =>
			{
				container.RegisterInstance<IToolsPart>(part);
				Assert.Same(part, container.GetExportedValue<IToolsPart>());
			});
			Assert.True(part.Disposed);
		}
	}
}
