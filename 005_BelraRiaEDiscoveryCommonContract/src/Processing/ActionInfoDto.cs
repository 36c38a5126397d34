/*
 * Action ids held as public fields. KnownType lets a data contract serializer accept an
 * ActionDataDTO wherever this base type is declared.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Contains most important info about action
    /// </summary>
    [DataContract]
    [KnownType(typeof(ActionDataDTO))]
    public class ActionInfoDto
    {
        [DataMember]
        public long Id;
        [DataMember]
        public long JobId;
        [DataMember]
        public long LocationId;
        /// <summary>
        /// Nullable, so an action can exist without a document.
        /// </summary>
        [DataMember]
        public long? DocumentId;
    }
}
