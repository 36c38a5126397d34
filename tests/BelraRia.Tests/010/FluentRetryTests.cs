using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using BelraRia.EDiscovery.Common.Workflow;
using BelraRia.EDiscovery.Common.Workflow.FluentRetry;
using Xunit;

namespace BelraRia.Tests.Workflow
{
	public class FluentRetryTests
	{
		internal static IRetrySetup Setup()
		{
			return new RetrySetup(new RetryExecutor(), new RetryConfigurationEditor(new DefaultRetryConfiguration()));
		}

		[Fact]
		public void FluentRetryRunsWithItsConfiguration()
		{
			var calls = 0;
			var attempts = new List<int>();
			Func<int> flaky = () => { if (++calls < 3) throw new IOException(); return 7; };
			Assert.Equal(7, flaky.UsingDefaultRetryConfiguration(Setup).WithIncreasingRetryDelayInitialValue(TimeSpan.FromMilliseconds(1))
				.WithRetryOnlyOn<IOException, int>().WithFailedAttemptHandler((e, n) => attempts.Add(n)).Retry());
			Assert.Equal(new[] { 1, 2 }, attempts);

			calls = 0;
			Exception failed = null;
			Expression<Action> fail = () => Throw(ref calls, new IOException());
			Assert.Throws<IOException>(() => fail.UsingDefaultRetryConfiguration(Setup).WithIncreasingRetryDelayInitialValue(TimeSpan.FromMilliseconds(1))
				.WithFailedRetryHandler(e => failed = e).Retry());
			Assert.Equal(3, calls);
			Assert.IsType<IOException>(failed);

			calls = 0;
			Action other = () => Throw(ref calls, new ArgumentException());
			Assert.Throws<ArgumentException>(() => other.UsingDefaultRetryConfiguration(Setup).WithRetryOnlyOn<IOException>().Retry());
			Assert.Equal(1, calls);
		}

		static void Throw(ref int calls, Exception e)
		{
			calls++;
			throw e;
		}

		static IRetryConfiguration Limited(int limit)
		{
			return new RetryConfigurationEditor(new DefaultRetryConfiguration()).WithDescription("d").WithRetryPredicate((e, i) => e is IOException && i < limit).Export();
		}

		[Fact]
		public void ConfigurationsCompareByValue()
		{
			Assert.True(Limited(5).Equals(Limited(5)));
			Assert.False(Limited(5).Equals(Limited(6)));
			var editor = new RetryConfigurationEditor(new DefaultRetryConfiguration());
			var snapshot = editor.Export();
			Assert.True(new DefaultRetryConfiguration().Equals(snapshot));
			editor.WithMaxAttemptsCount(4);
			Assert.False(snapshot.Equals(editor.Export()));
		}
	}
}
