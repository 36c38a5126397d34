/*
 * Holds the custodian and source strings that accompany uploaded documents.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class UploadDocumentInfoDto
    {
        [DataMember]
        public string Custodian { get; set; }

        [DataMember]
        public string Source { get; set; }
    }
}
