using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools.Cache;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public class CacheTests
	{
		internal static bool WaitUntil(Func<bool> condition, Action onEachTry = null)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > 5000) return false;
				onEachTry?.Invoke();
				Thread.Sleep(20);
			}

			return true;
		}

		[Fact]
		public void SimpleBehaviourTrimsOldestToCapacity()
		{
			var cache = new ConcurrentCache<string, int>(SimpleCacheBehaviour.Instance, 2);
			Assert.True(cache.TryAdd("a", 1));
			Assert.False(cache.TryAdd("a", 9));
			cache.AddOrUpdate("b", 2);
			Assert.Equal(3, cache.GetOrAdd("c", k => 3));
			Assert.Equal(3, cache.GetOrAdd("c", k => 4));
			Assert.Equal(new[] { "b", "c" }, cache.Keys.OrderBy(k => k));
			Assert.True(cache.TryRemove("b", out var removed) && removed == 2);
			Assert.Equal(new[] { 3 }, cache.Values);

			var dummy = new DummyConcurrentCache<string, int>();
			Assert.False(dummy.TryAdd("a", 1) || dummy.TryGetValue("a", out _));
		}

		[Fact]
		public void LruBehaviourExpiresEntriesNotRead()
		{
			var cache = new ConcurrentCache<string, int>(new LruCacheBehaviour(TimeSpan.FromMilliseconds(500)));
			cache.AddOrUpdate("read", 1);
			cache.AddOrUpdate("idle", 2);
			Assert.True(WaitUntil(() => !cache.Keys.Contains("idle"), () => cache.TryGetValue("read", out _)));
			Assert.True(cache.TryGetValue("read", out _));
		}

		[Fact]
		public void ExpirationBehaviourExpiresEvenWhenRead()
		{
			var cache = new ConcurrentCache<string, int>(new ExpirationCacheBehaviour(TimeSpan.FromMilliseconds(200)));
			cache.AddOrUpdate("read", 1);
			Assert.True(WaitUntil(() => !cache.TryGetValue("read", out _)));
		}

		private class PinRemoval : ICacheItemRemoval<string>
		{
			public readonly List<string> CleanedUp = new List<string>();
			public bool CanBeRemoved(string value) => value != "pinned";
			public void Cleanup(string value) { lock (CleanedUp) CleanedUp.Add(value); }
		}

		[Fact]
		public void CustomRemovalKeepsBlockedEntriesAndExpiresThoseBehind()
		{
			var removal = new PinRemoval();
			var cache = new ConcurrentCache<int, string>(new LruCacheBehaviourCustomRemoval<string>(TimeSpan.FromMilliseconds(200), removal));
			cache.AddOrUpdate(1, "pinned");
			cache.AddOrUpdate(2, "free");
			Assert.True(WaitUntil(() => { lock (removal.CleanedUp) return cache.Size == 1 && removal.CleanedUp.Contains("free"); }));
			Assert.True(cache.TryGetValue(1, out _));
		}

		[Fact]
		public void HoldCacheKeepsHeldEntriesUntilReleased()
		{
			var removed = new List<int>();
			var cache = new ConcurrentHoldCache<string, int>(SimpleCacheBehaviour.Instance, removed.Add);
			cache.TryAdd("a", 1);
			Assert.True(cache.HoldItem("a"));
			Assert.False(cache.Remove("a"));
			Assert.True(cache.TryGetValue("a", out _));
			cache.ReleaseHold("a");
			Assert.False(cache.TryGetValue("a", out _));
			Assert.Equal(new[] { 1 }, removed);
		}

		[Fact]
		public void HoldCacheCapacitySweepSkipsHeldEntries()
		{
			var cache = new ConcurrentHoldCache<string, int>(SimpleCacheBehaviour.Instance, 1);
			cache.TryAdd("held", 1);
			cache.HoldItem("held");
			cache.TryAdd("new", 2);
			cache.ReleaseHold("held");
			Assert.Equal(new[] { "held" }, cache.Keys);
		}
	}
}
