/*
 * Query result listing the user names for an AuditUsersQuery; Users has no default and may be
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [TypeScriptInterface]
    [DataContract]
    public class AuditUsersQueryResult : QueryResult
    {
        [DataMember]
        public IEnumerable<string> Users { get; set; }
    }
}
