/*
 * Pairs a collection of external documents with one shared custodian and source record, so that
 * they serialize as a single unit.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ExternalDocumentGroupDto
    {
        [DataMember]
        public ICollection<ExternalDocumentDto> Documents { get; private set; }

        [DataMember]
        public ExternalDocumentInfoDto DocumentInfo { get; private set; }

        /// <summary>
        /// Stores both arguments as given, without null checks; the private setters mean that only
        /// this constructor and deserialization assign them.
        /// </summary>
        public ExternalDocumentGroupDto(ICollection<ExternalDocumentDto> documents,
            ExternalDocumentInfoDto documentInfo)
        {
            Documents = documents;
            DocumentInfo = documentInfo;
        }
    }
}
