/*
 * Buffers incoming items in two queues and forwards them to one target fixed at construction. It
 * drains waiting high-priority items first and breaks off low-priority sending as soon as a
 * high-priority item arrives. OfferMessage sorts each item with the caller's predicate and sets an
 * event. A long-running pump waits on those events, the token and the completion event, then
 * drains the queues with SendAsync, waiting on each send. Completion joins the pump and the
 * target's Completion, and the source members refuse to link or hand out messages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
    public class PriorityBufferBlock<T> : IPropagatorBlock<T, T>, IDisposable
	{
		/// <summary>
		/// Each event is set right after its queue gains an item and is reset only under that
		/// queue's lock when the queue is empty, so a wake-up is not lost between the pump's
		/// emptiness check and the reset.
		/// </summary>
		readonly ManualResetEventSlim highPriorityDataIsAvailable = new ManualResetEventSlim(false);
		readonly ManualResetEventSlim lowPriorityDataIsAvailable = new ManualResetEventSlim(false);
		readonly ConcurrentQueue<T> lowPriorityQueue = new ConcurrentQueue<T>();
		readonly ConcurrentQueue<T> highPriorityQueue = new ConcurrentQueue<T>();
		readonly ITargetBlock<T> targetBlock;
		readonly DataflowBlockOptions dataflowBlockOptions;
		/// <summary>
		/// Set once by Complete. It is also the lock that serialises offers with Complete, and the
		/// monitor that waiting low-priority offers sleep on.
		/// </summary>
		readonly ManualResetEventSlim completionStartedWaitHandle = new ManualResetEventSlim(false);
		readonly Func<DataflowMessageHeader, T, ISourceBlock<T>, bool> isHighPriorityMessage;
		/// <summary>
		/// Holds the target's Completion and the pump task; index 1 is the pump, and Complete and
		/// Dispose rely on that position.
		/// </summary>
		readonly List<Task> completionTasks = new List<Task>();
		Task completionTask;

		public PriorityBufferBlock(ITargetBlock<T> target, Func<DataflowMessageHeader, T, ISourceBlock<T>, bool> isHighPriorityMessage, DataflowBlockOptions dataflowBlockOptions)
		{
			if (target == null) { throw new ArgumentNullException("target"); }

			if (isHighPriorityMessage == null) { throw new ArgumentNullException("isHighPriorityMessage"); }

			if (dataflowBlockOptions == null) { throw new ArgumentNullException("dataflowBlockOptions"); }

			targetBlock = target;
			this.isHighPriorityMessage = isHighPriorityMessage;
			this.dataflowBlockOptions = dataflowBlockOptions;
			// LongRunning gives the pump its own thread, since it blocks in WaitAny and on every
			// send. If the token is already cancelled, the task never runs and ends Canceled.
			Task task = Task.Factory.StartNew(PropagateMessages, dataflowBlockOptions.CancellationToken, TaskCreationOptions.LongRunning);
			completionTasks.Add(targetBlock.Completion);
			completionTasks.Add(task);
		}

		void PropagateMessages(object state)
		{
			while (true)
			{
				// The body acts on the states of the handles afterwards, not on the index WaitAny
				// returns.
				WaitHandle.WaitAny(new[] { lowPriorityDataIsAvailable.WaitHandle, highPriorityDataIsAvailable.WaitHandle, dataflowBlockOptions.CancellationToken.WaitHandle, completionStartedWaitHandle.WaitHandle });
				if (dataflowBlockOptions.CancellationToken.IsCancellationRequested)
					break;

				// The pump exits only once completion has started and both events have been reset,
				// meaning both queues were found empty; until then it keeps draining after
				// Complete.
				if (completionStartedWaitHandle.IsSet && !lowPriorityDataIsAvailable.IsSet && !highPriorityDataIsAvailable.IsSet)
					return;

				T item;
				while (highPriorityQueue.TryDequeue(out item))
				{
					if (dataflowBlockOptions.CancellationToken.IsCancellationRequested)
						break;
					// A full bounded target holds the pump here. Cancellation makes Wait throw
					// OperationCanceledException, which ends the pump.
					targetBlock.SendAsync(item).Wait(dataflowBlockOptions.CancellationToken);
				}

				lock (highPriorityQueue)
					if (!highPriorityQueue.Any())
						highPriorityDataIsAvailable.Reset();

				// Checking the high-priority event before each low-priority item lets a new
				// high-priority item jump ahead, and the outer loop then returns to the
				// high-priority queue without waiting, because the low event is still set.
				while (!highPriorityDataIsAvailable.IsSet && lowPriorityQueue.TryDequeue(out item))
				{
					if (dataflowBlockOptions.CancellationToken.IsCancellationRequested)
						break;
					targetBlock.SendAsync(item).Wait(dataflowBlockOptions.CancellationToken);
				}

				lock (lowPriorityQueue)
					if (!lowPriorityQueue.Any())
						lowPriorityDataIsAvailable.Reset();
			}
		}

		public DataflowMessageStatus OfferMessage(DataflowMessageHeader messageHeader, T messageValue, ISourceBlock<T> source, bool consumeToAccept)
		{
			lock (completionStartedWaitHandle)
			{
				if (completionStartedWaitHandle.IsSet)
					return DataflowMessageStatus.DecliningPermanently;

				// The predicate runs while the lock is held, so offers are classified one at a
				// time.
				if (isHighPriorityMessage(messageHeader, messageValue, source))
				{
					highPriorityQueue.Enqueue(messageValue);
					lock (highPriorityQueue)
						highPriorityDataIsAvailable.Set();
				}
				else
				{
					// Only low-priority offers wait for room, polling every 100 ms and counting
					// both queues; high-priority items skip the bound, so the total can go over
					// it. The wait releases the lock, so high-priority offers and Complete go on,
					// and an offer still waiting when completion starts is declined.
					while (dataflowBlockOptions.BoundedCapacity != DataflowBlockOptions.Unbounded && (lowPriorityQueue.Count + highPriorityQueue.Count) >= dataflowBlockOptions.BoundedCapacity)
					{
						// Cancellation reaches the offering source as a thrown
						// OperationCanceledException rather than as a declined status.
						dataflowBlockOptions.CancellationToken.ThrowIfCancellationRequested();
						Monitor.Wait(completionStartedWaitHandle, 100);
						if (completionStartedWaitHandle.IsSet)
							return DataflowMessageStatus.DecliningPermanently;
					}

					// Example: with BoundedCapacity 4 and 3 low plus 1 high item queued, a low
					// offer waits until the pump dequeues one. A high offer arriving meanwhile is
					// queued at once, bringing the total to 5.
					lowPriorityQueue.Enqueue(messageValue);
					lock (lowPriorityQueue)
						lowPriorityDataIsAvailable.Set();
				}
			}

			return DataflowMessageStatus.Accepted;
		}
		
		/// <summary>
		/// The task is built lazily under its own lock but not started, so Completion hands out the
		/// same task before and after Complete. It waits on both the target and the pump; if either
		/// faults or is cancelled, WaitAll throws and this task faults.
		/// </summary>
		Task CompletionTask
		{
			get
			{
				lock (completionTasks)
					if (completionTask == null)
						completionTask = new Task(() =>
						{
							Task.WaitAll(completionTasks.ToArray());
						});
				return completionTask;
			}
		}

		/// <summary>
		/// A second call returns at once, which keeps Start from running twice, since starting an
		/// already started task throws.
		/// </summary>
		public void Complete()
		{
			lock (completionStartedWaitHandle)
			{
				if (completionStartedWaitHandle.IsSet)
					return;
				completionStartedWaitHandle.Set();
			}
			CompletionTask.Start();
			// The target is completed only once the pump (completionTasks[1]) has drained the
			// queues, so every queued item is still delivered.
			completionTasks[1].ContinueWith(_ => targetBlock.Complete());
		}

		public void Fault(Exception exception)
		{
			// The target is faulted first, so Completion later faults through the target's
			// Completion.
			targetBlock.Fault(exception);
			Complete();
		}

		public Task Completion
		{
			get
			{
				return CompletionTask;
			}
		}

		public IDisposable LinkTo(ITargetBlock<T> target, DataflowLinkOptions linkOptions)
		{
			throw new InvalidOperationException("You already specified target in constructor");
		}

		public T ConsumeMessage(DataflowMessageHeader messageHeader, ITargetBlock<T> target, out bool messageConsumed)
		{
			throw new NotSupportedException();
		}

		public bool ReserveMessage(DataflowMessageHeader messageHeader, ITargetBlock<T> target)
		{
			throw new NotSupportedException();
		}

		public void ReleaseReservation(DataflowMessageHeader messageHeader, ITargetBlock<T> target)
		{
			throw new NotSupportedException();
		}

		public void Dispose()
		{
			// Completing stops the pump once the queues are drained; the events go with it.
			Complete();
			completionTasks[1].ContinueWith(_ =>
			{
				highPriorityDataIsAvailable.Dispose();
				lowPriorityDataIsAvailable.Dispose();
				completionStartedWaitHandle.Dispose();
			});
		}
	}
}
