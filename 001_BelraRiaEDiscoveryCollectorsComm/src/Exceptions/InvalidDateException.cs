/*
 * A collector exception that carries only a message, which it passes unchanged to its base type.
 */
namespace BelraRia.EDiscovery.Collectors.Common.Exceptions
{
	public class InvalidDateException : BelraRia.EDiscovery.Processors.Interface.Exceptions.CollectorException
	{
		public InvalidDateException(string message) : base(message)
		{
		}
	}
}
