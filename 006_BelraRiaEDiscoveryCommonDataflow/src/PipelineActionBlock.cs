/*
 * Runs actions one at a time on a single dataflow worker and makes each caller block until its own
 * action has finished. ExecuteAction wraps a delegate in LambdaPipelineAction, queues it, and
 * waits on the action's TaskCompletionSource, which Execute fills with success or the thrown
 * exception. An action that calls ExecuteAction from the worker runs inline, because queuing it
 * would leave it waiting behind itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace BelraRia.EDiscovery.Common.Dataflow
{
	public abstract class PipelineAction
	{
		readonly TaskCompletionSource<bool> TaskSource = new TaskCompletionSource<bool>();

		public void Wait()
		{
			// If the action threw, Wait rethrows that exception wrapped in an AggregateException.
			TaskSource.Task.Wait();
		}

		public void Execute()
		{
			try
			{
				ExecuteInternal();
				TaskSource.SetResult(true);
			}
			catch (Exception ex)
			{
				TaskSource.SetException(ex);
			}
		}

		protected abstract void ExecuteInternal();
	}

	public class ActionsQueue
	{
		readonly ActionBlock<PipelineAction> actionsBlock;

		/// <summary>
		/// Set only while this queue's own worker runs an action, so a caller sees whether it is
		/// that worker.
		/// </summary>
		long executionThreadId;

		public ActionsQueue(CancellationToken token)
		{
			actionsBlock = new ActionBlock<PipelineAction>(HandlePipelineAction, new ExecutionDataflowBlockOptions
				{
					BoundedCapacity             = 10,
					MaxDegreeOfParallelism      = 1,
					CancellationToken           = token
				});
		}

		public void ExecuteAction(PipelineAction action)
		{
			// This matches only when called from inside an action the worker is running. Queuing
			// there would deadlock, since the single worker cannot start the new action until the
			// current one returns.
			if (executionThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				action.Execute();
			}
			else
			{
				// Blocks while ten actions are already queued; a cancelled queue refuses the action.
				if (!actionsBlock.SendAsync(action).Result)
					throw new OperationCanceledException("The actions queue has been cancelled");
			}
			action.Wait();
		}

		public void ExecuteAction(Action action)
		{
			ExecuteAction(new LambdaPipelineAction(action));
		}

		private void HandlePipelineAction(PipelineAction action)
		{
			// Execute catches every exception, so the reset below always runs and later work on
			// this pool thread is not mistaken for the worker.
			executionThreadId = Thread.CurrentThread.ManagedThreadId;
			action.Execute();
			executionThreadId = 0;
		}
	}

	public class LambdaPipelineAction : PipelineAction
	{
		readonly Action action;

		public LambdaPipelineAction(Action action)
		{
			this.action = action;
		}

		protected override void ExecuteInternal()
		{
			action.Invoke();
		}
	}
}
