using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    /// <summary>
    /// Possible production field types.
    /// </summary>
    [DataContract]
    public enum FieldTypeDto
    {
        /// <summary>
        /// Path.
        /// </summary>
        [EnumMember]
        Path,

        /// <summary>
        /// Date.
        /// </summary>
        [EnumMember]
        Date,

        /// <summary>
        /// Time.
        /// </summary>
        [EnumMember]
        Time,

        /// <summary>
        /// Date and time.
        /// </summary>
        [EnumMember]
        DateTime,

        /// <summary>
        /// String.
        /// </summary>
        [EnumMember]
        String,

        /// <summary>
        /// Boolean.
        /// </summary>
        [EnumMember]
        Boolean
    }
}
