using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Provide one single pattern.
    /// </summary>
    [DataContract]
    public class FileCollectorPatternDto
    {
        [DataMember]
        public string MimeType { get; set; }
        [DataMember]
        public string Wildcard { get; set; }
    }

    /// <summary>
    /// Contains a group of patterns under one single name.
    /// </summary>
    [DataContract]
    public class FileCollectorPatternGroupDto
    {
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Named group of MIME type and wildcard patterns.
        /// </summary>
        [DataMember]
        public FileCollectorPatternDto[] Patterns { get; set; }
    }
}
