/*
 * Semantic logger that accepts every event and records nothing, used when logging is switched off.
 */
namespace BelraRia.EDiscovery.Common.Tools.SemanticLogging
{
	public class DisabledSemanticLogger : ISemanticLogger
	{
		public void LogEvent(long matterId, string entity, string action, long amount, long satelite = 0) { }
	}
}
