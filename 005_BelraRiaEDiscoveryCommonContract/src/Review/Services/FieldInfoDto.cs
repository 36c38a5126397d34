using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Review.Services
{
    /// <summary>
    /// Metadata about a field
    /// </summary>
    [DataContract]
    public class FieldInfoDto
    {
        /// <summary>
        /// Metadata field name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Metadata field display name
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Metadata field original name
        /// </summary>
        [DataMember]
        public string OriginalName { get; set; }

        /// <summary>
        /// Column size
        /// </summary>
        [DataMember]
        public int? Size { get; set; }

        /// <summary>
        /// Metadata field value data type
        /// </summary>
        [DataMember]
        public TypeCode TypeCode { get; set; }

        /// <summary>
        /// Is it an indexed field
        /// </summary>
        [DataMember]
        public bool IsIndexed { get; set; }

        /// <summary>
        /// Is it a required field
        /// </summary>
        [DataMember]
        public bool IsRequired { get; set; }

        /// <summary>
        /// Is the field searchable
        /// </summary>
        [DataMember]
        public bool IsFullTextSearchable { get; set; }

        /// <summary>
        /// Is it visible to the user?
        /// </summary>
        [DataMember]
        public bool IsUserVisible { get; set; }

        /// <summary>
        /// Default value
        /// </summary>
        [DataMember]
        public string DefaultValue { get; set; }

        /// <summary>
        /// The field value is a piped concatenated list of available tags if set to true
        /// </summary>
        [DataMember]
        public bool IsUserDefinedTagField { get; set; }
    }
}
