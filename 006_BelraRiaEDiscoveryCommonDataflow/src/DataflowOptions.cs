/*
 * Factory methods for common Dataflow block options. Every one carries the caller's cancellation
 * token and sets BoundedCapacity, so upstream blocks wait instead of piling up items.
 */
using System.Threading;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	public static class DataflowOptions
	{
		/// <summary>
		/// One worker and room for one item: because the item being processed counts against
		/// capacity, the block takes a new item only when the current one is done.
		/// </summary>
		public static ExecutionDataflowBlockOptions SingleSync(CancellationToken token)
		{
			return new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = 1, BoundedCapacity = 1, CancellationToken = token };
		}

		/// <summary>
		/// Capacity one more than the given number of workers, so the buffer holds at most one
		/// waiting item.
		/// </summary>
		public static ExecutionDataflowBlockOptions SingleConcurrent(int concurrency, CancellationToken token)
		{
			return new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = concurrency, BoundedCapacity = concurrency + 1, CancellationToken = token };
		}

		public static GroupingDataflowBlockOptions Single(CancellationToken token)
		{
			return new GroupingDataflowBlockOptions { BoundedCapacity = 1, CancellationToken = token };
		}

		/// <summary>
		/// Passing DataflowBlockOptions.Unbounded (-1) gives an unbounded block, and the library
		/// rejects zero and other negatives.
		/// </summary>
		public static GroupingDataflowBlockOptions Options(int capacity, CancellationToken token)
		{
			return new GroupingDataflowBlockOptions { BoundedCapacity = capacity, CancellationToken = token };
		}
	}
}
