using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Mapping to well-known fields for a matter
    /// </summary>
    [DataContract]
    public class WellKnownFields
    {
        /// <summary>
        /// Mapping to Id property
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Mapping to Family property
        /// </summary>
        [DataMember]
        public string Family { get; set; }

        /// <summary>
        /// Mapping to Parent property
        /// </summary>
        [DataMember]
        public string Parent { get; set; }

        /// <summary>
        /// Mapping to Path property
        /// </summary>
        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// Mapping to Name property
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Mapping to Extension property
        /// </summary>
        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Mapping to MimeType property
        /// </summary>
        [DataMember]
        public string MimeType { get; set; }

        /// <summary>
        /// Mapping to MimeTypeAndPath property
        /// </summary>
        [DataMember]
        public string MimeTypeAndPath { get; set; }

        /// <summary>
        /// Mapping to ExtractionPath property
        /// </summary>
        [DataMember]
        public string ExtractionPath { get; set; }

        /// <summary>
        /// Mapping to ExtractionPathMimeTypes property
        /// </summary>
        [DataMember]
        public string ExtractionPathMimeTypes { get; set; }

        /// <summary>
        /// Mapping to SourcePath property
        /// </summary>
        [DataMember]
        public string SourcePath { get; set; }

        /// <summary>
        /// Mapping to SourceFamily property
        /// </summary>
        [DataMember]
        public string SourceFamily { get; set; }

        /// <summary>
        /// Mapping to SourceExtractionPath property
        /// </summary>
        [DataMember]
        public string SourceExtractionPath { get; set; }

        /// <summary>
        /// Mapping to SourceExtractionPathMimeTypes property
        /// </summary>
        [DataMember]
        public string SourceExtractionPathMimeTypes { get; set; }
    }
}
