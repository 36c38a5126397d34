using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Service that ensures that the matter configuration is compatible with a matter upload. This configuration
    /// is agnostic of known version compatibilities of Belraria. E.g. versions of Belraria can be incompatible with a matter
    /// based on some configuration value in this matter. For this there is a compatibility message queue.
    /// </summary>
    [ServiceContract]
    public interface IMatterUpload
    {
        /// <summary>
        /// Checks if a matter is valid for a upload.
        /// </summary>
        /// <param name="matterId">Id of a matter.</param> 
        [OperationContract]
        void ValidateMatterForUpload(long matterId);
    }
}
