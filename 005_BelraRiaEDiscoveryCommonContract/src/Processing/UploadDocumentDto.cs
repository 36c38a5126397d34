/*
 * Data contract for uploading one document: external GUID, MIME type, extension, creation,
 * modified and accessed times, file name, file attributes as a string, a string-to-string custom
 * metadata map and one binary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class UploadDocumentDto
    {
        [DataMember]
        public Guid ExternalId { get; set; }

        [DataMember]
        public string MimeType { get; set; }

        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Nothing here checks DateTime.Kind, so the Utc in these names is not enforced.
        /// </summary>
        [DataMember]
        public DateTime CreationTimeUtc { get; set; }

        [DataMember]
        public DateTime ModifiedTimeUtc { get; set; }

        [DataMember]
        public DateTime AccessedTimeUtc { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FileAttributes { get; set; }

        [DataMember]
        public IDictionary<string, string> CustomMetadata { get; set; }

        [DataMember]
        public BinaryDto Binary { get; set; }
    }
}
