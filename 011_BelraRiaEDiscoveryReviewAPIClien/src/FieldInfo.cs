using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represents field information of a matter
    /// </summary>
    [DataContract]
    public class FieldInfo
    {
        /// <summary>
        /// Represents UI field name of the matter
        /// </summary>
        [DataMember]
        public string FieldName { get; set; }

        /// <summary>
        /// Represents underline index Name of the matter
        /// </summary>
        [DataMember]
        public string IndexName { get; set; }
    }
}
