/*
 * Contract with one member that returns a version as a string.
 */
namespace BelraRia.EDiscovery.Common.Tools
{
	public interface IVersionReader
	{
		string GetVersion();
	}
}
