/*
 * Serializable matter description: names, template, auditing user, optional XML option overrides
 * and viewer and shared location strings. AuditUserInfo is a struct holding user identity and
 * host, and it is also exported as a TypeScript interface.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    [DataContract]
    public class MatterInfoDto
    {
        [DataMember]
        public long MatterId { get; set; }
        [DataMember]
        public string MatterName { get; set; }
        [DataMember]
        public string IndexName { get; set; }
        [DataMember]
        public string TemplateName { get; set; }
        /// <summary>
        /// Nullable struct, so null means no auditing user was supplied.
        /// </summary>
        [DataMember]
        public AuditUserInfo? UserInfo { get; set; }

        /// <summary>
        /// Nullable, so it is null when no existing review matter id is given.
        /// </summary>
        [DataMember]
        public long? ExistingLegalReviewMatterId { get; set; }

        [DataMember]
        public XElement MatterOptionsToOverride { get; set; }

        [DataMember]
        public string DocumentViewerVersion { get; set; }

        [DataMember]
        public string SharedLocation { get; set; }
    };

    [TypeScriptInterface]
    [DataContract]
    public struct AuditUserInfo
    {
        [DataMember]
        public string UserIdentity { get; set; }
        [DataMember]
        public string UserHost { get; set; }
    }
}
