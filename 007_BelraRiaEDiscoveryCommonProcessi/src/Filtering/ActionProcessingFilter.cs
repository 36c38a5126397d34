/*
 * Splits a batch of actions into those to execute and those to skip. For each action, the target
 * performer is looked up by the action's performer id. The first rule that matches the document,
 * its metadata and the source and target performers marks the action as skipped, and the rule's
 * name is stored with it. Actions that no rule matches are executed.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class ActionProcessingFilter : IActionProcessingFilter
	{
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ActionProcessingFilter));

		private readonly JobData jobData;
		private readonly IList<ProcessingFilterRule> rules;

		public ActionProcessingFilter(JobData jobData)
		{
			this.jobData = jobData;
			// Rules are parsed once, when the filter is built, so a later change to the job's rule
			// XML does not reach this instance.
			this.rules = ProcessingFilterRules.LoadFromXml(jobData.ProcessingFilterRulesDefinitionXml).Rules;
		}

		public ActionProcessingFilterOutput<TAction> ApplyFilter<TAction>(
			IEnumerable<TAction> actions, PerformerData sourcePerformer, IDocumentInfo documentInfo, DocumentMetaData metaData) where TAction : IActionData
		{
			var output = new ActionProcessingFilterOutput<TAction>();

			foreach (var action in actions)
			{
				var targetPerformer = jobData.Performers[action.PerformerId];
				// Rules are tried in list order and only the first match counts, so their order
				// decides which rule name is recorded.
				var actionRule = rules.FirstOrDefault(r => r.IsMatch(documentInfo, metaData, sourcePerformer, targetPerformer));

				if (actionRule != null)
				{
					Log.Debug($"Skipping document action: {sourcePerformer.PerformerName}/{documentInfo.PerformerOutputPinName} -> " +
					          $"{targetPerformer.PerformerName}/{targetPerformer.PerformerConfigurationName} according to the rule {actionRule.Name}");

					output.ActionsToSkip.Add(new FilteredAction<TAction>(action, actionRule.Name));
				}
				else
				{
					output.ActionsToExecute.Add(action);
				}
			}

			return output;
		}
	}

	public class ActionProcessingFilterOutput<TAction>
	{
		public List<TAction> ActionsToExecute { get; } = new List<TAction>();
		public List<FilteredAction<TAction>> ActionsToSkip { get; } = new List<FilteredAction<TAction>>();
	}
}
