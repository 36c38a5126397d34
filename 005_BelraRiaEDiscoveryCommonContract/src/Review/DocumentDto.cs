/*
 * Serializable review document: index GUID, path, MIME type, extension, its files and free-form
 * string properties. FileDto names one of those files by its own index GUID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    [DataContract]
    public class DocumentDto
    {
        [DataMember]
        public Guid IndexId { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string MimeType { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public FileDto[] Files { get; set; }

        /// <summary>
        /// Arbitrary string key/value properties; nothing here initializes it, so it is null unless
        /// set.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Properties { get; set; }
    }

    [DataContract]
    public class FileDto
    {
        [DataMember]
        public Guid IndexId { get; set; }

        [DataMember]
        public string FileName { get; set; }
    }
}
