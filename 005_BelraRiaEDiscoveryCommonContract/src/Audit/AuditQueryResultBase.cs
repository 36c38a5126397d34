/*
 * Generic audit query result that holds record rows plus two lookup maps: search data keyed by
 * Guid and context keyed by long.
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
    public abstract class AuditQueryResultBase<TPayload, TSearchData, TContext> : QueryResult
    {
        /// <summary>
        /// Only Records and SearchQueryMap are created here; ContextMap stays null until it is
        /// assigned.
        /// </summary>
        protected AuditQueryResultBase()
        {
            this.Records = new List<TPayload>();
            this.SearchQueryMap = new Dictionary<Guid, TSearchData>();
        }

        [DataMember]
        public IList<TPayload> Records { get; set; }

        [DataMember]
        public IDictionary<Guid, TSearchData> SearchQueryMap { get; set; }

        [DataMember]
        public IDictionary<long, TContext> ContextMap { get; set; }
    }
}
