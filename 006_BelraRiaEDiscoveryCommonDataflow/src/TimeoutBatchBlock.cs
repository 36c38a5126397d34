/*
 * Wraps a BatchBlock so that a partial batch is released when no item has arrived for timeOut
 * milliseconds. Each offer restarts a one-shot timer whose callback calls TriggerBatch. Every
 * other target and source member forwards straight to the inner BatchBlock, so linking, receiving
 * and completion behave as its own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	public class TimeoutBatchBlock<T> : IPropagatorBlock<T, T[]>, IReceivableSourceBlock<T[]>
	{
		readonly BatchBlock<T> batchBlock;
		readonly Timer batchTriggerTimer;
		readonly long timeOut;
		readonly int boundedCapacity;

		public TimeoutBatchBlock(int batchCount, int batchSize, long timeOut, CancellationToken cancellationToken)
		{
			// The capacity allows batchCount full batches, so 4 batches of 50 give BoundedCapacity
			// 200. BatchBlock rejects a bounded capacity below the batch size, so batchCount must
			// be at least 1.
			boundedCapacity = batchSize * batchCount;
			this.timeOut = timeOut;
			batchBlock = new BatchBlock<T>(batchSize, new GroupingDataflowBlockOptions { BoundedCapacity = boundedCapacity, CancellationToken = cancellationToken });
			// The timer is created with no due time, so it does not fire until the first offer
			// arms it.
			batchTriggerTimer = new Timer(_ => batchBlock.TriggerBatch());
		}

		public int OutputCount
		{
			get
			{
				return batchBlock.OutputCount;
			}
		}

		public int BatchSize
		{
			get
			{
				return batchBlock.BatchSize;
			}
		}

		public int BoundedCapacity
		{
			get
			{
				return boundedCapacity;
			}
		}

		public DataflowMessageStatus OfferMessage(DataflowMessageHeader messageHeader, T messageValue, ISourceBlock<T> source, bool consumeToAccept)
		{
			// The timeout counts from the latest offer, even one the inner block declines. With
			// timeOut 500 and items every 100 ms, the timer never fires and batches close only
			// when full.
			batchTriggerTimer.Change(timeOut, Timeout.Infinite);

			return ((ITargetBlock<T>)batchBlock).OfferMessage(messageHeader, messageValue, source, consumeToAccept);
		}

		public void Complete()
		{
			batchBlock.Complete();
		}

		public void Fault(Exception exception)
		{
			((IDataflowBlock)batchBlock).Fault(exception);
		}

		public Task Completion
		{
			get
			{
				return batchBlock.Completion;
			}
		}

		public IDisposable LinkTo(ITargetBlock<T[]> target, DataflowLinkOptions linkOptions)
		{
			return batchBlock.LinkTo(target, linkOptions);
		}

		public T[] ConsumeMessage(DataflowMessageHeader messageHeader, ITargetBlock<T[]> target, out bool messageConsumed)
		{
			return ((ISourceBlock<T[]>)batchBlock).ConsumeMessage(messageHeader, target, out messageConsumed);
		}

		public bool ReserveMessage(DataflowMessageHeader messageHeader, ITargetBlock<T[]> target)
		{
			return ((ISourceBlock<T[]>)batchBlock).ReserveMessage(messageHeader, target);
		}

		public void ReleaseReservation(DataflowMessageHeader messageHeader, ITargetBlock<T[]> target)
		{
			((ISourceBlock<T[]>)batchBlock).ReleaseReservation(messageHeader, target);
		}

		public bool TryReceive(Predicate<T[]> filter, out T[] item)
		{
			return batchBlock.TryReceive(filter, out item);
		}

		public bool TryReceiveAll(out IList<T[]> items)
		{
			return batchBlock.TryReceiveAll(out items);
		}
	}
}
