using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	/// <summary>
	/// Represents skipped but not rejected (by dispatching rule etc) actions
	/// </summary>
	public class FilteredAction<TAction>
	{
		public TAction Action { get; }
		public string FilterRuleName { get; }

		public FilteredAction(TAction action, string filterRuleName)
		{
			Action = action;
			FilterRuleName = filterRuleName;
		}
	}
}
