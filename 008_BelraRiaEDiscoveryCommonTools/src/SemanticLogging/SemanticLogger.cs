/*
 * Writes each semantic event through a log4net logger at Trace level as one bracketed line. For
 * example, matter 7, entity "Doc", action "Add" and amount 3 give [7][Doc][Add][3][0].
 */
using System.Reflection;
using log4net;

namespace BelraRia.EDiscovery.Common.Tools.SemanticLogging
{
	public class SemanticLogger : ISemanticLogger
	{
		public ILog Logger { get; private set; }

		private SemanticLogger(ILog logger) => Logger = logger;

		public static ISemanticLogger Create(ILog logger) => new SemanticLogger(logger);

		public void LogEvent(long matterId, string entity, string action, long amount, long satelite = 0) =>
			Logger.Logger.Log(MethodBase.GetCurrentMethod().DeclaringType, log4net.Core.Level.Trace,
				$"[{matterId}][{entity}][{action}][{amount}][{satelite}]", null);
	}
}
