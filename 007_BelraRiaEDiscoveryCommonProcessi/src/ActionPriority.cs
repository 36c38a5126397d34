namespace BelraRia.EDiscovery.Common.Processing
{
	public enum ActionPriority
	{
		/// <summary>
		/// High is listed first so it is the default value 0.
		/// </summary>
		High, // Using the default value for high priority, represented by a 0
		Normal,
		Low
	}
}
