/*
 * Serializable row describing one stored audit event: identity, matter, session, optional search
 * and context data, and the raw payload bytes.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    [TypeScriptInterface]
    [DataContract]
    public class AuditRecordDto
    {
        public AuditRecordDto()
        {
        }

        /// <summary>
        /// Copies every property from prototype, which must not be null; the Payload and
        /// ContextPayload arrays are shared with the prototype rather than cloned, so changing
        /// their bytes affects both objects.
        /// </summary>
        public AuditRecordDto(AuditRecordDto prototype)
        {
            Id = prototype.Id;
            Type = prototype.Type;
            UserIdentityName = prototype.UserIdentityName;
            UserHostAddress = prototype.UserHostAddress;
            Timestamp = prototype.Timestamp;
            MatterId = prototype.MatterId;
            UserSessionId = prototype.UserSessionId;
            SearchId = prototype.SearchId;
            SearchQuery = prototype.SearchQuery;
            Payload = prototype.Payload;
            ContextId = prototype.ContextId;
            ContextPayload = prototype.ContextPayload;
        }

        [DataMember]
        public long Id { get; set; }

        [DataMember]
        public AuditRecordType Type { get; set; }

        [DataMember]
        public string UserIdentityName { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// MatterId is nullable here, whereas AuditMessageBase.Validate demands a MatterId greater
        /// than zero.
        /// </summary>
        [DataMember]
        public long? MatterId { get; set; }

        [DataMember]
        public string UserHostAddress { get; set; }

        /// <summary>
        /// UserSessionId is a non-nullable Guid here, while AuditMessageBase.UserSessionId is
        /// nullable.
        /// </summary>
        [DataMember]
        public Guid UserSessionId { get; set; }

        [DataMember]
        public Guid? SearchId { get; set; }

        [DataMember]
        public string SearchQuery { get; set; }

        /// <summary>
        /// ContextId has the same type as the keys of AuditQueryResultBase.ContextMap.
        /// </summary>
        [DataMember]
        public long? ContextId { get; set; }

        [DataMember]
        public byte[] ContextPayload { get; set; }

        [DataMember]
        public byte[] Payload { get; set; }
    }
}
