using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production.Services
{
    /// <summary>
    /// Error info for document location service exception
    /// </summary>
    [DataContract]
    public class DocumentLocationFault
    {
        /// <summary>
        /// Message returned in a fault by the document location service.
        /// </summary>
        [DataMember]
        public string Message { get; set; }
    }
}
