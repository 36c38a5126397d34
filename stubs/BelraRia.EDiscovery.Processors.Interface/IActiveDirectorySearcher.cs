// Stand-in for the platform's directory lookup interface (Processors.Interface).
namespace BelraRia.EDiscovery.Processors.Interface
{
    public interface IActiveDirectorySearcher
    {
        string ResolveEmailAddress(string exchange_address);
    }
}
