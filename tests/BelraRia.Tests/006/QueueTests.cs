/*
 * Tests two dataflow helpers. ActionsQueue runs the actions of many callers one at a time, blocks
 * each caller until its action has run, and runs a nested call inline. PriorityBufferBlock sits in
 * front of a target, sends high-priority items to it ahead of queued low-priority ones, and passes
 * completion and faults on. Each buffer test holds the target's first item behind a gate, so later
 * posts pile up in the buffer where their order can be checked.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using BelraRia.EDiscovery.Common.Dataflow;
using Xunit;

namespace BelraRia.Tests.Dataflow
{
	public class QueueTests
	{
		/// <summary>
		/// The nested-call tests compare these ids to tell whether two actions ran on the same
		/// thread.
		/// </summary>
		static int ThreadId { get { return Thread.CurrentThread.ManagedThreadId; } }

		[Fact]
		public void ActionsQueueRunsOneAtATime()
		{
			var queue = new ActionsQueue(CancellationToken.None);
			int running = 0, overlaps = 0, done = 0;
			// Six callers each block inside ExecuteAction at the same moment. LongRunning gives
			// every caller its own thread, so all six can wait together without tying up the
			// thread pool.
			var callers = Enumerable.Range(0, 6).Select(_ => Task.Factory.StartNew(() => queue.ExecuteAction(() =>
			{
				// A count above 1 means a second action started before the first one ended.
				if (Interlocked.Increment(ref running) > 1)
					Interlocked.Increment(ref overlaps);
				// The short sleep keeps each action running long enough for any overlap to show.
				Thread.Sleep(2);
				Interlocked.Decrement(ref running);
				// This plain increment depends on the actions running one after another; a lost
				// update would leave done below 6.
				done++;
			}), TaskCreationOptions.LongRunning)).ToArray();

			// The 10-second limit turns a deadlock into a failed test instead of a hung run.
			Assert.True(Task.WaitAll(callers, 10000));
			Assert.Equal(0, overlaps);
			Assert.Equal(6, done);
			// An exception thrown by the action reaches the caller wrapped in an
			// AggregateException, with the original as InnerException.
			var ex = Assert.Throws<AggregateException>(() => queue.ExecuteAction(() => { throw new InvalidOperationException("boom"); }));
			Assert.IsType<InvalidOperationException>(ex.InnerException);
		}

		[Fact]
		public void ActionsQueueRunsNestedCallInline()
		{
			var queue = new ActionsQueue(CancellationToken.None);
			int outer = 0, inner = 0;
			var call = Task.Run(() => queue.ExecuteAction(() =>
			{
				outer = ThreadId;
				// This call is made from inside a running action. If it were queued behind the
				// outer action, it could never start, the outer action could never finish, and the
				// 5-second wait would fail.
				queue.ExecuteAction(() => inner = ThreadId);
			}));

			Assert.True(call.Wait(5000));
			Assert.Equal(outer, inner);
		}

		[Fact]
		public void ActionSentFromOtherQueueRunsOnItsOwnQueue()
		{
			var a = new ActionsQueue(CancellationToken.None);
			var b = new ActionsQueue(CancellationToken.None);
			int outer = 0, inner = 0;
			var call = Task.Run(() => a.ExecuteAction(() =>
			{
				outer = ThreadId;
				// b has its own queue, so the inner action is expected on b's thread rather than
				// inline. A nonzero inner shows it ran before b.ExecuteAction returned.
				b.ExecuteAction(() => inner = ThreadId);
			}));

			Assert.True(call.Wait(5000));
			Assert.NotEqual(0, inner);
			Assert.NotEqual(outer, inner);
		}

		[Fact]
		public void CancelledActionsQueueRefusesInsteadOfHanging()
		{
			var cts = new CancellationTokenSource();
			var queue = new ActionsQueue(cts.Token);
			cts.Cancel();

			var call = Task.Run(() => queue.ExecuteAction(() => { }));

			// WaitAny returns index 0 only if the call ended within 5 seconds. The cancelled queue
			// must throw rather than leave the caller waiting.
			Assert.Equal(0, Task.WaitAny(new[] { call }, 5000));
			Assert.IsAssignableFrom<OperationCanceledException>(call.Exception.InnerException);
		}

		// A target that takes one item at a time and holds the first until the gate opens.
		sealed class GatedTarget
		{
			/// <summary>
			/// Set as soon as the block begins on an item, so a test knows the target is occupied.
			/// </summary>
			public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
			/// <summary>
			/// Keeps the item that is being processed from finishing until the test sets it.
			/// </summary>
			public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();
			/// <summary>
			/// Records items in the order they finish, for comparing delivery order.
			/// </summary>
			public readonly ConcurrentQueue<int> Received = new ConcurrentQueue<int>();
			public readonly ActionBlock<int> Block;

			public GatedTarget()
			{
				// With BoundedCapacity 1, the item waiting on the gate fills the block, so
				// everything posted after it has to stay in the buffer.
				Block = new ActionBlock<int>(x => { Started.Set(); Gate.Wait(); Received.Enqueue(x); }, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
			}
		}

		static PriorityBufferBlock<int> PriorityBuffer(ITargetBlock<int> target)
		{
			// Values of 100 or more count as high priority.
			return new PriorityBufferBlock<int>(target, (h, v, s) => v >= 100, new DataflowBlockOptions());
		}

		[Fact]
		public void PriorityBufferSendsHighPriorityFirst()
		{
			var target = new GatedTarget();
			var buffer = PriorityBuffer(target.Block);
			buffer.Post(100);
			// Item 100 must be held by the target before the others are posted; otherwise they
			// could reach the target before any reordering happens.
			Assert.True(target.Started.Wait(5000));
			Thread.Sleep(50);
			foreach (var v in new[] { 101, 1, 2, 102 })
				buffer.Post(v);

			target.Gate.Set();

			Assert.True(SpinWait.SpinUntil(() => target.Received.Count == 5, 5000));
			// Trace: 100 was already at the target. High-priority 101 and 102 come next in arrival
			// order, then low-priority 1 and 2, which gives 100, 101, 102, 1, 2.
			Assert.Equal(new[] { 100, 101, 102, 1, 2 }, target.Received);
			buffer.Complete();
			Assert.True(buffer.Completion.Wait(5000));
		}

		[Fact]
		public void PriorityBufferTakesHighPriorityWhileLowPriorityWaitsForRoom()
		{
			var target = new GatedTarget();
			// Here the buffer itself is bounded to 1, so low-priority posts have to wait for room.
			var buffer = new PriorityBufferBlock<int>(target.Block, (h, v, s) => v >= 100, new DataflowBlockOptions { BoundedCapacity = 1 });
			buffer.Post(1);
			Assert.True(target.Started.Wait(5000));
			buffer.Post(2);
			buffer.Post(3);
			// Post(4) runs on its own thread because it is expected to block until the target
			// frees up.
			var low = Task.Factory.StartNew(() => buffer.Post(4), TaskCreationOptions.LongRunning);
			Thread.Sleep(50);

			// The high-priority post has to return within 2 seconds even though low-priority room
			// is still short.
			Assert.True(Task.Factory.StartNew(() => buffer.Post(100), TaskCreationOptions.LongRunning).Wait(2000));
			Assert.False(low.IsCompleted);
			target.Gate.Set();

			Assert.True(low.Result);
			buffer.Complete();
			Assert.True(buffer.Completion.Wait(5000));
			// 1 was at the target and 2 was already next, so only 3 and 4 fall behind 100.
			Assert.Equal(new[] { 1, 2, 100, 3, 4 }, target.Received);
		}

		[Fact]
		public void PriorityBufferDeliversQueuedItemsOnComplete()
		{
			var target = new GatedTarget();
			var buffer = PriorityBuffer(target.Block);
			for (int i = 0; i < 10; i++)
				buffer.Post(i);

			buffer.Complete();
			// Once Complete is called, new posts are refused, but the ten items already queued are
			// still delivered.
			Assert.False(buffer.Post(10));
			target.Gate.Set();

			Assert.True(buffer.Completion.Wait(5000));
			Assert.Equal(Enumerable.Range(0, 10), target.Received);
			// The buffer's completion also completes the target.
			Assert.True(target.Block.Completion.IsCompleted);
		}

		[Fact]
		public void PriorityBufferFaultCompletesIt()
		{
			// An unbounded BufferBlock target, so the fault rather than a full target decides the
			// outcome.
			var buffer = PriorityBuffer(new BufferBlock<int>());
			buffer.Post(1);

			buffer.Fault(new InvalidOperationException("boom"));

			// A faulted buffer's Completion ends in a fault, which Wait throws as an
			// AggregateException.
			Assert.Throws<AggregateException>(() => buffer.Completion.Wait(5000));
			Assert.False(buffer.Post(2));
			// Calling Complete after a fault is expected not to throw.
			buffer.Complete();
		}
	}
}
