/*
 * Serializable audit search request, also exported as a TypeScript interface, that filters one
 * matter's records by users, documents, time range and event types, with paging.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using T4TS;
using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [TypeScriptInterface]
    [DataContract]
    public class AuditQuery
    {
        [DataMember]
        public long MatterId { get; set; }

        /// <summary>
        /// Unlike in AuditLogArguments, none of these lists gets a default, so any of them may
        /// arrive null.
        /// </summary>
        [DataMember]
        public IList<string> Users { get; set; }

        [DataMember]
        public IList<long> DocumentIds { get; set; }

        [DataMember]
        public DateTime? TimeRangeStart { get; set; }

        [DataMember]
        public DateTime? TimeRangeEnd { get; set; }

        [DataMember]
        public IList<AuditRecordType> EventTypes { get; set; }

        [DataMember]
        public Paging Paging { get; set; }
    }
}
