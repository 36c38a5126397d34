using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	/// <summary>
	/// Fans each item out to every linked target whose predicate accepts it. The internal
	/// ActionBlock's handler returns the WhenAll of the SendAsync calls, so each item waits until
	/// every chosen target has taken or declined it. Complete drains the internal block, then
	/// completes only the targets linked through LinkToPropogated.
	/// </summary>
	public class ReliableBroadcastBlock<T>
	{
		readonly IDictionary<ITargetBlock<T>, Predicate<T>> linkedTargets = new Dictionary<ITargetBlock<T>, Predicate<T>>();
		readonly ActionBlock<T> actionBlock;
		readonly List<IDataflowBlock> completionPropogationBlocks = new List<IDataflowBlock>();

		public ReliableBroadcastBlock(ExecutionDataflowBlockOptions options)
		{
			actionBlock = new ActionBlock<T>(item => Task.WhenAll(linkedTargets.Where(b => b.Value(item)).Select(block => block.Key.SendAsync(item))), options);
		}

		public void Complete()
		{
			// This blocks the caller until every queued item has been sent.
			actionBlock.CompleteAndWait();
			foreach (var block in completionPropogationBlocks)
				block.Complete();
		}

		public void Fault(Exception exception)
		{
			((IDataflowBlock)actionBlock).Fault(exception);
			foreach (var block in completionPropogationBlocks)
				block.Fault(exception);
		}

		/// <summary>
		/// A task read here covers only the targets linked so far; with no targets it is already
		/// complete.
		/// </summary>
		public Task Completion { get { return Task.WhenAll(linkedTargets.Keys.Select(t => t.Completion)); } }

		public IDisposable LinkToPropogated(ITargetBlock<T> target, Predicate<T> predicate)
		{
			linkedTargets[target] = predicate;
			completionPropogationBlocks.Add(target);
			return null;
		}

		public IDisposable LinkTo(ITargetBlock<T> target, Predicate<T> predicate)
		{
			linkedTargets[target] = predicate;
			return null;
		}

		public Task<bool> SendAsync(T item)
		{
			return actionBlock.SendAsync(item);
		}
	}
}
