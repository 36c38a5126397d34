/*
 * Tests Dataflow helpers and custom blocks: link extensions that carry completion and faults to
 * targets, CompleteAndWait and WaitCompletion, Chain for composing stages, the SingleConcurrent
 * options, TimeoutBatchBlock, and ReliableBroadcastBlock. Each test posts a known sequence of
 * values and checks where it lands and how completion or a fault spreads. Waits are bounded so
 * that a hang becomes a failure instead of a stuck run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks.Dataflow;
using BelraRia.EDiscovery.Common.Dataflow;
using Xunit;

namespace BelraRia.Tests.Dataflow
{
	public class BlockTests
	{
		[Fact]
		public void LinksCompleteAndWait()
		{
			var source = new BufferBlock<int>();
			var small = new List<int>();
			var rest = new List<int>();
			var smallBlock = new ActionBlock<int>(x => small.Add(x));
			var restBlock = new ActionBlock<int>(x => rest.Add(x));
			// The filtered link is offered items first and takes 0 to 2; the unfiltered second
			// link receives everything it declines.
			source.LinkToPropogated(smallBlock, x => x < 3);
			source.LinkToWithDoublePropagation(restBlock);
			for (int i = 0; i < 5; i++)
				source.Post(i);

			// Completion propagates through both links, which is why waiting on each target
			// finishes.
			source.CompleteAndWait();
			restBlock.WaitCompletion();
			smallBlock.WaitCompletion();

			Assert.Equal(new[] { 0, 1, 2 }, small);
			Assert.Equal(new[] { 3, 4 }, rest);
		}

		[Fact]
		public void FailedTargetFaultsSource()
		{
			var source = new BufferBlock<int>();
			var target = new ActionBlock<int>(x => { throw new InvalidOperationException("boom"); });
			// With double propagation, a target's exception also faults the source, and
			// WaitCompletion surfaces it as an AggregateException.
			source.LinkToWithDoublePropagation(target);
			source.Post(1);

			Assert.Throws<AggregateException>(() => source.WaitCompletion());
		}

		[Fact]
		public void ChainRunsEveryStage()
		{
			var source = new BufferBlock<int>();
			var results = new List<string>();
			// Each value passes through every stage in turn: (1 + 1) * 10 = 20 and (2 + 1) * 10 =
			// 30.
			var last = source.Chain(a => a + 1, b => b * 10, c => results.Add(c.ToString()));
			source.Post(1);
			source.Post(2);

			// Completing only the source must reach the last stage for its wait to return.
			source.Complete();
			last.WaitCompletion();

			Assert.Equal(new[] { "20", "30" }, results);
		}

		[Fact]
		public void SingleConcurrentRunsUpToConcurrencyAndHoldsOneWaiting()
		{
			int running = 0;
			var release = new ManualResetEventSlim();
			// Every item blocks on the event, so the first three fill the concurrency limit of 3.
			var block = new ActionBlock<int>(x => { Interlocked.Increment(ref running); release.Wait(); }, DataflowOptions.SingleConcurrent(3, CancellationToken.None));
			try
			{
				for (int i = 0; i < 3; i++)
					Assert.True(block.Post(i));
				// Waits up to five seconds for all three delegates to start before probing the
				// queue.
				Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref running) == 3, 5000));
				// One more item is held waiting, and the fifth is refused at once.
				Assert.True(block.Post(3));
				Assert.False(block.Post(4));
			}
			finally
			{
				release.Set();
			}
			block.CompleteAndWait();
			// After the release, the held item also runs, for four in total.
			Assert.Equal(4, running);
		}

		[Fact]
		public void TimeoutBatchBlockBatchesBySize()
		{
			var block = new TimeoutBatchBlock<int>(2, 3, 60000, CancellationToken.None);
			for (int i = 1; i <= 4; i++)
				Assert.True(block.Post(i));

			// Four posts yield one full batch of three; the fourth item stays behind, and nothing
			// more is ready.
			Assert.Equal(new[] { 1, 2, 3 }, block.Receive(TimeSpan.FromSeconds(5)));
			int[] rest;
			Assert.False(block.TryReceive(null, out rest));
		}

		[Fact]
		public void TimeoutBatchBlockEmitsPartialBatchWhenIdle()
		{
			var block = new TimeoutBatchBlock<int>(2, 10, 50, CancellationToken.None);
			block.Post(1);
			block.Post(2);

			// Two items never fill a batch of ten, so they can only arrive as the partial batch
			// the test name describes.
			Assert.Equal(new[] { 1, 2 }, block.Receive(TimeSpan.FromSeconds(5)));
		}

		[Fact]
		public void ReliableBroadcastSendsEachItemToEveryMatchingTarget()
		{
			var got = new ConcurrentQueue<int>();
			// The bounded, slow target makes the broadcast wait rather than drop, so it must still
			// receive all six items in order.
			var slow = new ActionBlock<int>(x => { Thread.Sleep(1); got.Enqueue(x); }, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
			var even = new BufferBlock<int>();
			var block = new ReliableBroadcastBlock<int>(new ExecutionDataflowBlockOptions());
			block.LinkToPropogated(slow, x => true);
			// A plain LinkTo takes only even values and does not propagate completion, so this
			// buffer stays incomplete.
			block.LinkTo(even, x => x % 2 == 0);
			for (int i = 1; i <= 6; i++)
				Assert.True(block.SendAsync(i).Result);

			block.Complete();

			Assert.True(slow.Completion.Wait(5000));
			Assert.Equal(Enumerable.Range(1, 6), got);
			IList<int> evens;
			Assert.True(even.TryReceiveAll(out evens));
			Assert.Equal(new[] { 2, 4, 6 }, evens);
			Assert.False(even.Completion.IsCompleted);
		}

		[Fact]
		public void ReliableBroadcastFaultFaultsTheBlock()
		{
			var target = new BufferBlock<int>();
			var block = new ReliableBroadcastBlock<int>(new ExecutionDataflowBlockOptions());
			block.LinkToPropogated(target, x => true);

			// Once faulted, the block declines new items and its completion rethrows the fault.
			block.Fault(new InvalidOperationException("boom"));

			Assert.False(block.SendAsync(1).Result);
			Assert.Throws<AggregateException>(() => block.Completion.Wait(5000));
		}
	}
}
