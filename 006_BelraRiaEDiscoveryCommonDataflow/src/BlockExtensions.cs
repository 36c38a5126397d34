/*
 * Extension methods that wire TPL Dataflow blocks into pipelines. Most of them create a new block,
 * link the caller's source to it with completion propagation, and return the new block, so calls
 * chain as source.Transform(...).ActionBlock(...). LinkToWithDoublePropagation also carries
 * completion back upstream. The completion helpers block the calling thread until the blocks
 * finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	public static class BlockExtensions
	{
		public static IDisposable LinkToWithDoublePropagation<T>(this ISourceBlock<T> source, ITargetBlock<T> target)
		{
			var result = source.LinkTo(target, new DataflowLinkOptions() { PropagateCompletion = true });

			// Completion also flows upstream. When the target ends, the source is faulted with the
			// target's AggregateException or else completed, so a producer stops once its consumer
			// is gone. A cancelled target is not faulted, so its source is simply completed.
			target.Completion.ContinueWith(t =>
			{
				if (t.IsFaulted)
					source.Fault(t.Exception);
				else
					source.Complete();
			});

			return result;
		}

		public static IDisposable LinkToPropogated<T>(this ISourceBlock<T> source, ITargetBlock<T> target)
		{
			return source.LinkTo(target, new DataflowLinkOptions { PropagateCompletion = true });
		}

		public static IDisposable LinkToPropogated<T>(this ISourceBlock<T> source, ITargetBlock<T> target, Predicate<T> filter)
		{
			return source.LinkTo(target, new DataflowLinkOptions { PropagateCompletion = true }, filter);
		}

		public static void CompleteAndWait(this IDataflowBlock block)
		{
			block.Complete();
			// This blocks the calling thread, and Wait throws an AggregateException if the block
			// faulted or was cancelled.
			block.Completion.Wait();
		}

		public static void WaitCompletion(this IDataflowBlock block)
		{
			block.Completion.Wait();
		}

		public static void CompleteAfterMany(this IDataflowBlock block, params IDataflowBlock[] otherBlocks)
		{
			foreach (var otherBlock in otherBlocks)
				otherBlock.Complete();

			// The method returns at once, and the final complete-and-wait runs in the
			// continuation. Because the continuation has no status filter, it runs even when one
			// of the other blocks faulted.
			Task.WhenAll(otherBlocks.Select(t => t.Completion)).ContinueWith(_ => block.CompleteAndWait(), TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		/// All three blocks use default options: unbounded buffers and one item at a time. The
		/// returned last block's Completion tells when everything from the source has been handled.
		/// </summary>
		public static ITargetBlock<C> Chain<A, B, C>(this ISourceBlock<A> block, Func<A, B> transformAB, Func<B, C> transformBC, Action<C> actionC)
		{
			var AB = new TransformBlock<A, B>(transformAB);
			var BC = new TransformBlock<B, C>(transformBC);
			var actionBlockC = new ActionBlock<C>(actionC);

			block.LinkToPropogated(AB);
			AB.LinkToPropogated(BC);
			BC.LinkToPropogated(actionBlockC);

			return actionBlockC;
		}

		public static BatchBlock<A> BatchBlock<A>(this ISourceBlock<A> block, int batchSize, GroupingDataflowBlockOptions options)
		{
			var blockAb = new BatchBlock<A>(batchSize, options);
			block.LinkToPropogated(blockAb);
			return blockAb;
		}

		public static TransformBlock<A, B> Transform<A, B>(this ISourceBlock<A> block, Func<A, B> transformAB, ExecutionDataflowBlockOptions options)
		{
			var blockAb = new TransformBlock<A, B>(transformAB, options);
			block.LinkToPropogated(blockAb);
			return blockAb;
		}

		public static TransformManyBlock<A, B> TransformMany<A, B>(this ISourceBlock<A> block, Func<A, IEnumerable<B>> transformAB, ExecutionDataflowBlockOptions options)
		{
			var blockAb = new TransformManyBlock<A, B>(transformAB, options);
			block.LinkToPropogated(blockAb);
			return blockAb;
		}

		public static ActionBlock<A> ActionBlock<A>(this ISourceBlock<A> block, Action<A> action, ExecutionDataflowBlockOptions options)
		{
			var blockB = new ActionBlock<A>(action, options);
			block.LinkToPropogated(blockB);
			return blockB;
		}
	}
}
