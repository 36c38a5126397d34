using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Encodes path and mime type relative to a production
    /// </summary>
    [DataContract]
    public class ProductionDocumentInfoFieldValue
    {
        /// <summary>
        /// Only the converters build this, from a ProductionDocumentInfoFieldValueDto.
        /// </summary>
        internal ProductionDocumentInfoFieldValue(string path, string mimeType)
        {
            Path = path;
            MimeType = mimeType;
        }

        /// <summary>
        /// Path to the production
        /// </summary>
        [DataMember]
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// Mime type of the document
        /// </summary>
        [DataMember]
        public string MimeType
        {
            get;
            private set;
        }
    }
}
