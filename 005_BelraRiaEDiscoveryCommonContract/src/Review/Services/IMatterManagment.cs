using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Review.Services
{
    /// <summary>
    /// The service that is responsible for matter management.
    /// </summary>
    [ServiceContract]
    public interface IMatterManagment
    {
        /// <summary>
        /// Create matter with identical options on others recieved and processing services.
        /// </summary>
        /// <param name="matterInfoDto">Dto with the parameters required to create a matter.</param>        
        [OperationContract]
        void CreateMatter(MatterInfoDto matterInfoDto);

        /// <summary>
        /// Close matter indistinguishable on recieving service and (after confirmation) on processing service.
        /// </summary>
        /// <param name="matterInfoDto">Dto that describes the matter parameters.</param> 
        [OperationContract]
        void CloseMatter(MatterInfoDto matterInfoDto);

        /// <summary>
        /// Delete matter indistinguishable on recieving service and (after confirmation) on processing service.
        /// </summary>
        /// <param name="matterInfoDto">Dto that describes the matter parameters.</param> 
        [OperationContract]
        void DeleteMatter(MatterInfoDto matterInfoDto);

        /// <summary>
        /// Reopen matter indistinguishable on recieving service and (after confirmation) on processing service.
        /// </summary>
        /// <param name="matterInfoDto">Dto that describes the matter parameters.</param>
        [OperationContract]
        void ReopenMatter(MatterInfoDto matterInfoDto);
    }
}
