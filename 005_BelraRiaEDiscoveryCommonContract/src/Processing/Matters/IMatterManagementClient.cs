using System.ServiceModel;
using BelraRia.EDiscovery.Common.Contracts.Processing.Locations;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Matters
{
    /// <summary>
    /// CRUD operations with <see cref="MatterDto"/>.
    /// </summary>
    [ServiceContract]
    public interface IMatterManagementClient
    {
        /// <summary>
        /// Returns a network share path address to the location where all Matter related information is stored.
        /// The path address consists of a DNS host name and a shared volume name (e.g. \\host\share\path\to\matter\ ).
        /// </summary>
        /// <param name="processingMatterId">Processing service matter id.</param>
        [OperationContract]
        string GetMatterSharedLocation(int processingMatterId);
    }
}
