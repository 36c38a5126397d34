using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using T4TS;
using BelraRia.EDiscovery.Common.Contracts.Common;

namespace BelraRia.EDiscovery.Common.Contracts.Audit
{
    /// <summary>
    /// Message contract serializing an audit message
    /// </summary>
    [DataContract]
    public class OperationResultAuditMessage : AuditMessageBase
    {
        /// <summary>
        /// Constructs a default instance of <see cref="OperationResultAuditMessage"/> class.
        /// </summary>
        public OperationResultAuditMessage()
        {
        }

        /// <summary>
        /// Constructs an instance of <see cref="OperationResultAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public OperationResultAuditMessage(byte[] payload)
        {
            // The payload is stored as given, with no copy and no null check, so later changes to
            // the caller's array show up in the message.
            Payload = payload;
        }
    }

    /// <summary>
    /// Message contract serializing an audit message
    /// </summary>
    [DataContract]
    public class PrincipalRolesChangeAuditMessage : AuditMessageBase
    {
        /// <summary>
        /// Constructs a default instance of <see cref="PrincipalRolesChangeAuditMessage"/> class.
        /// </summary>
        public PrincipalRolesChangeAuditMessage()
        {
        }

        /// <summary>
        /// Constructs an instance of <see cref="PrincipalRolesChangeAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public PrincipalRolesChangeAuditMessage(byte[] payload)
        {
            // The payload reference is kept as passed; a null payload is accepted here and
            // serialized as null.
            Payload = payload;
        }
    }

    /// <summary>
    /// Message contract serializing a produce audit message
    /// </summary>
    [DataContract]
    public class ProduceAuditMessage : AuditContextualMessageBase
    {
        /// <summary>
        /// Constructs an instance of <see cref="ProduceAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public ProduceAuditMessage(byte[] payload)
        {
            // There is no parameterless constructor here, so any code that needs to build this
            // message must supply a payload. DocumentIds stays null until it is set separately.
            Payload = payload;
        }

        /// <summary>
        /// Gets or sets the document ids.
        /// </summary>
        [DataMember]
        public ICollection<long> DocumentIds { get; set; }
    }

    /// <summary>
    /// Message contract serializing an audit message
    /// </summary>
    [DataContract]
    public class RoleChangeAuditMessage : AuditMessageBase
    {
        /// <summary>
        /// Constructs a default instance of <see cref="RoleChangeAuditMessage"/> class.
        /// </summary>
        public RoleChangeAuditMessage()
        {
        }

        /// <summary>
        /// Constructs an instance of <see cref="RoleChangeAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public RoleChangeAuditMessage(byte[] payload)
        {
            // The payload is assigned directly; the serialized form of this message depends only
            // on what the base class marks as data members.
            Payload = payload;
        }
    }

    /// <summary>
    /// Message contract serializing a search audit message
    /// </summary>
    [DataContract]
    public class SearchAuditMessage : AuditMessageBase
    {
        /// <summary>
        /// Constructs an instance of <see cref="SearchAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public SearchAuditMessage(byte[] payload)
        {
            // This type has no parameterless constructor, so a payload is always passed at
            // construction, although null is still accepted.
            Payload = payload;
        }
    }

    /// <summary>
    /// Message contract serializing an audit message
    /// </summary>
    [DataContract]
    public class TagEditingAuditMessage : AuditContextualMessageBase
    {
        /// <summary>
        /// Constructs an instance of <see cref="TagEditingAuditMessage"/> class.
        /// </summary>
        /// <param name="payload">Message payload.</param>
        public TagEditingAuditMessage(byte[] payload)
        {
            // Only the payload is set; unlike the tag and untag messages, this message carries no
            // document id list of its own.
            Payload = payload;
        }
    }

    /// <summary>
    /// Message contract serializing a tag audit message
    /// </summary>
    [DataContract]
    public class TagAuditMessage : AuditContextualMessageBase
    {
        /// <summary>
        /// Constructs an instance of <see cref="TagAuditMessage"/> class.
        /// </summary>
        /// <param name="taggingPayload">Message payload with tagging information.</param>
        /// <param name="documentIds">Document ids involved.</param>
        public TagAuditMessage(byte[] taggingPayload, IList<long> documentIds)
        {
            // Both arguments are kept as references, not copies, so the caller's list and array
            // remain shared with this message until it is serialized.
            Payload = taggingPayload;
            // A null list is accepted and stays null, so readers of DocumentIds must handle a
            // missing list as well as an empty one.
            DocumentIds = documentIds;
        }

        /// <summary>
        /// Gets or sets the document ids.
        /// </summary>
        [DataMember]
        public IList<long> DocumentIds { get; set; }
    }

    /// <summary>
    /// Message contract serializing an untag audit message
    /// </summary>
    [DataContract]
    public class UnTagAuditMessage : AuditContextualMessageBase
    {
        /// <summary>
        /// Constructs an instance of <see cref="UnTagAuditMessage"/> class.
        /// </summary>
        /// <param name="taggingPayload">Message payload with tagging information.</param>
        /// <param name="documentIds">Document ids involved.</param>
        public UnTagAuditMessage(byte[] taggingPayload, IList<long> documentIds)
        {
            // The same rules apply as for the tag message: the references are kept as given, and a
            // null document list is stored unchanged.
            Payload = taggingPayload;
            // Readers cannot tell an empty list from a null one unless the sender fills it in;
            // both are passed through as given.
            DocumentIds = documentIds;
        }

        /// <summary>
        /// Gets or sets the document ids.
        /// </summary>
        [DataMember]
        public IList<long> DocumentIds { get; set; }
    }

    /// <summary>
    /// Auditable record query result. Provides common properties for result and page of result.
    /// </summary>
    [DataContract]
    [TypeScriptInterface]
    public class QueryResult : IQueryResult
    {
        /// <summary>
        /// Gets or sets the total count of available records.
        /// </summary>
        [DataMember]
        public long? TotalCount { get; set; }

        /// <summary>
        /// Gets or sets the total count of available pages.
        /// </summary>
        [DataMember]
        public long? TotalPageCount { get; set; }
    }

    /// <summary>
    /// Audit record types.
    /// </summary>
    [TypeScriptEnum]
    [DataContract]
    public enum AuditRecordType
    {
        /// <summary>
        /// Matter created
        /// </summary>
        [EnumMember]
        CreateMatter,

        /// <summary>
        /// Tag document
        /// </summary>
        [EnumMember]
        SetTag,

        /// <summary>
        /// Remove tag from document
        /// </summary>
        [EnumMember]
        UnsetTag,

        /// <summary>
        /// Tag multiple documents
        /// </summary>
        [EnumMember]
        BulkTag,

        /// <summary>
        /// Remove tag from multiple documents
        /// </summary>
        [EnumMember]
        BulkUntag,

        /// <summary>
        /// Search record
        /// </summary>
        [EnumMember]
        Search,

        /// <summary>
        /// Produce action
        /// </summary>
        [EnumMember]
        Produce,

        /// <summary>
        /// File download
        /// </summary>
        [EnumMember]
        Download,

        /// <summary>
        /// Document deleted.
        /// </summary>
        [EnumMember]
        Delete,

        /// <summary>
        /// One tag changed to another.
        /// </summary>
        [EnumMember]
        ChangeTag,

        /// <summary>
        /// Changes in auto-classification rules.
        /// </summary>
        [EnumMember]
        AutoClassificationRuleChange,

        /// <summary>
        /// Document list export
        /// </summary>
        [EnumMember]
        DocumentListExport,

        /// <summary>
        /// Tagging configuration was changed
        /// </summary>
        [EnumMember]
        TaggingConfigurationChange,

        /// <summary>
        /// Create mini production
        /// </summary>
        [EnumMember]
        MiniProduction,

        /// <summary>
        /// Bulk field update.
        /// </summary>
        [EnumMember]
        BulkFieldUpdate,

        /// <summary>
        /// Roles of the principal have changed.
        /// </summary>
        [EnumMember]
        PrincipalRolesChange,

        /// <summary>
        /// Role content changed.
        /// </summary>
        [EnumMember]
        RoleChange,

        /// <summary>
        /// Operation result
        /// </summary>
        [EnumMember]
        OperationResult,

        /// <summary>
        /// Assigning documents to a batch
        /// </summary>
        [EnumMember]
        AssignDocumentsToBatch,

        /// <summary>
        /// Sample was created.
        /// </summary>
        [EnumMember]
        CreateSampling,

        /// <summary>
        /// Sample was deleted.
        /// </summary>
        [EnumMember]
        DeleteSampling,

        /// <summary>
        /// Deduplication was started.
        /// </summary>
        [EnumMember]
        DeduplicationStart,

        /// <summary>
        /// Deduplication was completed.
        /// </summary>
        [EnumMember]
        DeduplicationComplete,

        /// <summary>
        /// Updates on Field.
        /// </summary>
        [EnumMember]
        FieldUpdate
    }

    /// <summary>
    /// Provides access to auditable records of user activity
    /// </summary>
    [ServiceContract]
    public interface IAuditService
    {
        /// <summary>
        /// Returns activity log for matter.
        /// </summary>
        /// <param name="query">Matter activity log query.</param>
        /// <returns>Audit information.</returns>
        [OperationContract]
        OperationResult<AuditQueryResult> GetRecords(OperationParameters<AuditQuery> query);

        /// <summary>
        /// This ends a GetRecords session identified by its token. The token is passed as a plain
        /// string, and this contract does not reject an empty or unknown token itself.
        /// </summary>
        [OperationContract]
        void CancelGetRecordsSession(string sessionToken);

        /// <summary>
        /// Returns users that are mentioned in the audit for a matter
        /// </summary>
        /// <param name="query">Matter activity log query.</param>
        /// <returns>Audit information.</returns>
        [OperationContract]
        AuditUsersQueryResult GetUsers(AuditUsersQuery query);
    }
}
