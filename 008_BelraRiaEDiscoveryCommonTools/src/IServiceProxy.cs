namespace BelraRia.EDiscovery.Common.Tools
{
	/// <summary>
	/// Holds a service channel of contract T.
	/// </summary>
	public interface IServiceProxy<T>
		where T : class
	{
		T Proxy { get; }
	}
}
