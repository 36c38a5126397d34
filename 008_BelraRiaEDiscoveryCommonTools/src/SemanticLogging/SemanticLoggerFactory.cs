/*
 * Returns a log4net-backed semantic logger only if the named logger already exists; otherwise it
 * returns a DisabledSemanticLogger that does nothing.
 */
using log4net;

namespace BelraRia.EDiscovery.Common.Tools.SemanticLogging
{
	public static class SemanticLoggerFactory
	{
		public static ISemanticLogger Create(string loggerName = "ElasticSearchLogger")
		{
			var logger = LogManager.Exists(loggerName);
			if (logger == null)
			{
				return new DisabledSemanticLogger();
			}
			return SemanticLogger.Create(logger);
		}
	}
}
