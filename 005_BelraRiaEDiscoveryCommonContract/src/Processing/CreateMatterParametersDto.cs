/*
 * Immutable parameters for creating a matter from a template: name, description, template id, two
 * option flags and the auditing user. Private setters mean values come only from the constructor
 * or from deserialization.
 */
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Review;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class CreateMatterParametersDto
    {
        [DataMember]
        public string MatterName { get; private set; }
        [DataMember]
        public string Description { get; private set; }
        [DataMember]
        public long MatterTemplateId { get; private set; }
        [DataMember]
        public bool KeepCheckedOut { get; private set; }
        [DataMember]
        public bool CopyCustodiansFromTemplate { get; private set; }
        /// <summary>
        /// AuditUserInfo is a struct, so this holds a copy of the caller's value and cannot be
        /// null.
        /// </summary>
        [DataMember]
        public AuditUserInfo AuditUserInfo { get; private set; }

        /// <summary>
        /// Nothing is validated here, so empty names or a zero template id are stored unchanged.
        /// </summary>
        public CreateMatterParametersDto(string matterName, string description, long matterTemplateId, bool keepCheckedOut, bool copyCustodiansFromTemplate, AuditUserInfo auditUserInfo)
        {
            MatterName = matterName;
            Description = description;
            MatterTemplateId = matterTemplateId;
            KeepCheckedOut = keepCheckedOut;
            CopyCustodiansFromTemplate = copyCustodiansFromTemplate;
            AuditUserInfo = auditUserInfo;
        }
    }
}
