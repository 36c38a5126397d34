using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Lookup kept by MultiKeyLookup for each outer key.
	/// </summary>
	public interface ILookupEx<TKey, TValue> : ILookup<TKey, TValue>
	{
	}
}
