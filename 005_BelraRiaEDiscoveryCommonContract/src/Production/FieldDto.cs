/*
 * Serializable production field with an internal name, a display name and its field type.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    public class FieldDto
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public FieldTypeDto FieldType { get; set; }
    }
}
