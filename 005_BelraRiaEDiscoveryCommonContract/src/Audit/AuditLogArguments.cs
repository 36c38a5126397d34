/*
 * Holds the filter arguments for reading the audit log: event types, user names, document ids and
 * an optional time window, all fixed once constructed.
 */
using System;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{

    public class AuditLogArguments
    {
        /// <summary>
        /// Each null collection argument is replaced by an empty list, so the three collection
        /// properties are never null after construction; the time bounds stay null when omitted.
        /// </summary>
        public AuditLogArguments(IEnumerable<AuditRecordType> eventTypes = null, IEnumerable<string> userNames = null, DateTime? timeFrameStart = null, DateTime? timeFrameEnd = null, IEnumerable<long> documentIds = null)
        {
            EventTypes = eventTypes ?? new List<AuditRecordType>();
            UserNames = userNames ?? new List<string>();
            DocumentIds = documentIds ?? new List<long>();
            TimeFrameStart = timeFrameStart;
            TimeFrameEnd = timeFrameEnd;
        }

        public IEnumerable<AuditRecordType> EventTypes { get; private set; }
        public IEnumerable<string> UserNames { get; private set; }
        public DateTime? TimeFrameStart { get; private set; }
        public DateTime? TimeFrameEnd { get; private set; }

        public IEnumerable<long> DocumentIds { get; private set; }
    }
}
