using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BelraRia.EDiscovery.Common.Workflow;
using BelraRia.EDiscovery.Common.Workflow.FluentRetry;
using Xunit;

namespace BelraRia.Tests.Workflow
{
	public class RetryTests
	{
		static readonly TimeSpan Ms1 = TimeSpan.FromMilliseconds(1);

		class TestOptions : Retry.IRetryOptions
		{
			public TimeSpan StartRetryDelay { get; set; } = Ms1;
			public TimeSpan MaxRetryDelay { get; set; } = Ms1;
			public bool ThrowIfInTransaction { get; set; }
			public string Description { get; set; }
			public Retry.RetryPredicateTraverseOptions TraverseInnerExceptions { get; set; } = Retry.RetryPredicateTraverseOptions.RetryIfAny;
			public CancellationToken Token { get; set; }
		}

		[Fact]
		public void SucceedsAfterFailuresWithGrowingDelay()
		{
			var attempts = new List<int>();
			var calls = 0;
			var watch = Stopwatch.StartNew();
			Retry.IfAny(() => { if (++calls < 6) throw new IOException(); }, 10,
				Retry.Options(TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(80), "grow"), (e, n) => attempts.Add(n));
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, attempts);
			Assert.True(watch.ElapsedMilliseconds >= 5 + 10 + 20 + 40 + 80, watch.ElapsedMilliseconds + " ms");
		}

		[Fact]
		public void GivesUpAfterMaxAttempts()
		{
			var calls = 0;
			var error = new IOException();
			var thrown = Assert.Throws<IOException>(() => Retry.IfAny<int>(() => { calls++; throw error; }, 3, Retry.Options(Ms1)));
			Assert.Same(error, thrown);
			Assert.Equal(3, calls);
		}

		[Fact]
		public void GivesUpAfterTimeout()
		{
			var calls = 0;
			var watch = Stopwatch.StartNew();
			Assert.Throws<IOException>(() => Retry.If<IOException, int>(() => { calls++; throw new IOException(); }, int.MaxValue, TimeSpan.FromMilliseconds(50), Retry.Options(TimeSpan.FromMilliseconds(5))));
			Assert.True(watch.ElapsedMilliseconds >= 50 && calls > 1 && calls < 20, calls + " calls");
		}

		[Fact]
		public void GivesUpWhenTokenIsCancelled()
		{
			var cts = new CancellationTokenSource();
			var calls = 0;
			Assert.Throws<IOException>(() => Retry.IfAnyForever(() => { if (++calls == 3) cts.Cancel(); throw new IOException(); }, cts.Token, null, Retry.Options(Ms1)));
			Assert.Equal(3, calls);

			// a cancellation during the pause ends the wait at once
			cts = new CancellationTokenSource(50);
			var watch = Stopwatch.StartNew();
			Assert.ThrowsAny<OperationCanceledException>(() => Retry.IfAnyForever(() => { throw new IOException(); }, cts.Token, null, Retry.Options(TimeSpan.FromSeconds(30))));
			Assert.True(watch.ElapsedMilliseconds < 10000);
		}

		[Theory]
		[InlineData(Retry.RetryPredicateTraverseOptions.None, 3, 1)]
		[InlineData(Retry.RetryPredicateTraverseOptions.RetryIfAny, 3, 3)]
		[InlineData(Retry.RetryPredicateTraverseOptions.RetryIfAll, 1, 1)]
		public void InnerExceptionModesDecideWhatThePredicateSees(Retry.RetryPredicateTraverseOptions mode, int outerMatchCalls, int innerMatchCalls)
		{
			var options = Retry.Options(Ms1, Ms1, null, mode, CancellationToken.None);
			Func<Exception, int> run = error => {
				var calls = 0;
				Assert.ThrowsAny<Exception>(() => Retry.IfCondition(() => { calls++; throw error; }, 3, (e, n) => e is TimeoutException, options));
				return calls;
			};
			Assert.Equal(outerMatchCalls, run(new TimeoutException("outer", new IOException())));
			Assert.Equal(innerMatchCalls, run(new IOException("outer", new TimeoutException())));
		}

		[Fact]
		public void NoRetryInsideTransaction()
		{
			var calls = 0;
			Action fail = () => { calls++; throw new IOException(); };
			Assert.Throws<IOException>(() => Retry.IfAny(fail, 3, Retry.Options(Ms1)));
			Assert.Equal(3, calls);

			calls = 0;
			TransactionRetryBound.IsInTransaction = true;
			try {
				Assert.Throws<IOException>(() => Retry.IfAny(fail, 3, Retry.Options(Ms1)));
			} finally {
				TransactionRetryBound.IsInTransaction = false;
			}
			Assert.Equal(1, calls);
		}

		[Fact]
		public void ThrowIfInTransactionFalseIsKept()
		{
			var calls = 0;
			Action fail = () => { calls++; throw new IOException(); };
			TransactionRetryBound.IsInTransaction = true;
			try {
				Assert.Throws<IOException>(() => Retry.IfAnyExcept<ArgumentException>(fail, 3, new TestOptions()));
				Assert.Equal(3, calls);

				calls = 0;
				Assert.Throws<IOException>(() => fail.UsingDefaultRetryConfiguration(FluentRetryTests.Setup)
					.WithIncreasingRetryDelayInitialValue(Ms1).WithThrowIfInTransaction(false).Retry());
				Assert.Equal(3, calls);
			} finally {
				TransactionRetryBound.IsInTransaction = false;
			}
		}

		[Fact]
		public void IfAnyForeverExceptStopsOnExcludedExceptionWithInner()
		{
			var cts = new CancellationTokenSource();
			var calls = 0;
			Func<int> fail = () => { if (++calls > 1) cts.Cancel(); throw new ArgumentException("excluded", new IOException()); };
			Assert.Throws<ArgumentException>(() => Retry.IfAnyForeverExcept<ArgumentException, int>(fail, cts.Token));
			Assert.Equal(1, calls);

			calls = 0;
			Assert.Throws<ArgumentException>(() => Retry.IfAnyForeverExcept<ArgumentException>(() => fail(), cts.Token));
			Assert.Equal(1, calls);
		}

		[Fact]
		public void OptionsStartAboveMaxRaisesMax()
		{
			var start = TimeSpan.FromSeconds(30);
			Assert.Equal(start, Retry.Options(start, TimeSpan.FromSeconds(5), "d").MaxRetryDelay);
			Assert.Equal(start, Retry.Options(start, TimeSpan.FromSeconds(5), "d", Retry.RetryPredicateTraverseOptions.None, CancellationToken.None).MaxRetryDelay);
		}
	}
}
