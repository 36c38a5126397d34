using System;
using System.Runtime.Serialization;


namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    /// <summary>
    /// Base class of events that are expected to be tracked in the auditing board
    /// </summary>
    [DataContract]
    [KnownType(typeof( SearchAuditMessage ))]
    [KnownType(typeof( TagAuditMessage ))]
    [KnownType(typeof( UnTagAuditMessage ))]
    [KnownType(typeof(BulkTagAuditMessageBase))]
    [KnownType(typeof(BulkTagAuditMessage))]
    [KnownType(typeof(BulkUnTagAuditMessage))]
    [KnownType(typeof( DownloadAuditMessage ))]
    [KnownType(typeof( DeleteDocumentsAuditMessage ))]
    [KnownType(typeof( ProduceAuditMessage ))]
    [KnownType(typeof( MiniProductionAuditMessage ))]
    [KnownType(typeof( CreateMatterAuditMessage ))]
    [KnownType(typeof( ChangeTagAuditMessage ))]
    [KnownType(typeof( ComputedQueryAuditMessage ))]
    [KnownType(typeof(DocumentListExportAuditMessage))]
    [KnownType(typeof(TagEditingAuditMessage))]
    [KnownType(typeof(MatterDefinitionChangeAuditMessage))]
    [KnownType(typeof(BulkFieldUpdateMessage))]    
    [KnownType(typeof(AuditContextualMessageBase))]
    [KnownType(typeof(PrincipalRolesChangeAuditMessage))]
    [KnownType(typeof(RoleChangeAuditMessage))]
    [KnownType(typeof(OperationResultAuditMessage))]
    [KnownType(typeof(AssignDocumentsToBatchMessage))]    
    [KnownType(typeof(CreateSamplingMessage))]
    [KnownType(typeof(DeleteSamplingMessage))]
    [KnownType(typeof(DeduplicationStartMessage))]
    [KnownType(typeof(DeduplicationCompleteMessage))]
    [KnownType(typeof(FieldUpdateAuditMessage))]
    
    public abstract class AuditMessageBase
    {
        /// <summary>
        /// The ID of the ongiing matter
        /// </summary>
        [DataMember]
        public long MatterId { get; set; }

        /// <summary>
        /// Event timestamp
        /// </summary>
        [DataMember]
        public DateTime OperationTime { get; set; }

        /// <summary>
        /// Identity.Name for the user on the document
        /// </summary>
        [DataMember]
        public string UserIdentityName { get; set; }

        /// <summary>
        /// The IP of the client that caused the audit event
        /// </summary>
        [DataMember]
        public string UserHostAddress { get; set; }

        /// <summary>
        /// Session ID of the user. This allows to identify events of the same session.
        /// </summary>
        [DataMember]
        public Guid? UserSessionId { get; set; }

        /// <summary>
        /// Contnet of the audit message (serialized by derived classes)
        /// </summary>
        [DataMember]
        public byte[] Payload { get; set; }

        /// <summary>
        /// Optional. Validate does not check this field, UserHostAddress, UserSessionId or
        /// OperationTime, so a default OperationTime passes.
        /// </summary>
        [DataMember]
        public Guid? SearchId { get; set; }

        /// <summary>
        /// Checks only the fields every audit message needs, in the order shown. It throws
        /// InvalidOperationException on the first failure and changes no state.
        /// </summary>
        public void Validate()
        {
            // An empty name passes; only null is rejected.
            if (UserIdentityName == null) throw new InvalidOperationException("UserIdentityName cannot be null");

            // Zero, the value of an unset MatterId, fails here, as do negative ids.
            if (MatterId <= 0) throw new InvalidOperationException("MatterId has to be greater than zero");

            // An empty array passes. Derived constructors store their payload as given, so a null
            // passed to them only fails here.
            if (Payload == null) throw new InvalidOperationException("Payload cannot be null");
        }
    }
}
