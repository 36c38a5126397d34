/*
 * Request for the audit users of one matter; with no parameterless constructor, it must be built
 * with a matter id.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [TypeScriptInterface]
    [DataContract]
    public class AuditUsersQuery
    {
        public AuditUsersQuery(long matterId)
        {
            MatterId = matterId;
        }

        [DataMember]
        public long MatterId { get; set; }

    }
}
