/*
 * Serializable string key/value pair tagged with the identity of its user, also exported as a
 * TypeScript interface.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Review.Shared.Contracts.Common
{
    [DataContract]
    [TypeScriptInterface]
    public class KeyValuePairDto
    {
        [DataMember]
        public string UserIdentity { get; set; }
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
