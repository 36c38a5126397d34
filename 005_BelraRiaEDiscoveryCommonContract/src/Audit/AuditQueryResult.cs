/*
 * Closes the generic audit result base over AuditRecordDto records, with byte-array search data
 * and byte-array contexts.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [TypeScriptInterface]
    [DataContract]
    public class AuditQueryResult : AuditQueryResultBase<AuditRecordDto, byte[], byte[]>
    {
    }
}
