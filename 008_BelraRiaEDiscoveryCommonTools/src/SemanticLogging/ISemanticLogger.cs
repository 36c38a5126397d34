namespace BelraRia.EDiscovery.Common.Tools.SemanticLogging
{
	/// <summary>
	/// Records what happened to how much of an entity within a matter.
	/// </summary>
	public interface ISemanticLogger
	{
		void LogEvent(long matterId, string entity, string action, long amount, long satelite = 0);
	}
}
