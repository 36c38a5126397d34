using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represents a definition of a matter
    /// </summary>
    [DataContract]
    [KnownType(typeof(WellKnownFields))]
    [KnownType(typeof(FieldInfo))]
    public class MatterDefinition
    {
        /// <summary>
        /// Id of matter
        /// </summary>
        [DataMember]
        public long MatterId { get; set; }

        /// <summary>
        /// Name of matter
        /// </summary>
        [DataMember]
        public string MatterName { get; set; }

        /// <summary>
        /// Represents well known fields of the matter
        /// </summary>
        [DataMember]
        public WellKnownFields WellKnownFields { get; set; }

        /// <summary>
        /// Additional information about each field for the matter
        /// </summary>
        [DataMember]
        public List<FieldInfo> Fields { get; set; }
    }
}
