/*
 * Data contract for one external document: its GUID, MIME type and extension, serialized metadata
 * bytes with their hash, and a collection of binaries, all as serialized members with public
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ExternalDocumentDto
    {
        [DataMember]
        public Guid ExternalId { get; set; }

        [DataMember]
        public string MimeType { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public byte[] MetaDataBinary { get; set; }

        [DataMember]
        public byte[] MetaDataHash { get; set; }

        [DataMember]
        public ICollection<BinaryDto> Binaries { get; set; }
    }
}
