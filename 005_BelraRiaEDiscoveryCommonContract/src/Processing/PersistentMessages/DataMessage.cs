using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Base message for all perstistent messages
    /// </summary>
    [KnownType(typeof(StopJobMessage))]
    [KnownType(typeof(StartNewJobMessage))]
    [KnownType(typeof(StartNewJobWithGuidMessage))]
    [KnownType(typeof(StopMatterJobsMessage))]
    [KnownType(typeof(CompleteJobMessage))]
    [KnownType(typeof(StartNextJobMessage))]
    [KnownType(typeof(PostDocumentsMessage))]
    [KnownType(typeof(PostSkippedDocumentsMessage))]
    [KnownType(typeof(UpdateActionsStateCompletedMessage))]
    [KnownType(typeof(RescheduleActions))]
    [KnownType(typeof(RescheduleAllActions))]
    [KnownType(typeof(ReportActionErrorMessage))]
    [KnownType(typeof(ReportErrorMessage))]
    [KnownType(typeof(ScheduleActionMessage))]
    [KnownType(typeof(UpdateActionsStateStartedMessage))]
    [KnownType(typeof(InitializeWorkManagerMessage))]
    [KnownType(typeof(DataMessageCollection))]
    [KnownType(typeof(UploadDocumentMessage))]
    [KnownType(typeof(UploadDocumentErrorMessage))]
    [KnownType(typeof(PostExternalDocumentsMessage))]
    [KnownType(typeof(ExternalLocationProcessingCompletedMessage))]
    [KnownType(typeof(ExternalLocationReviewCompletedMessage))]
    [KnownType(typeof(ExternalDocumentReportMessage))]
    [KnownType(typeof(ReportExternalLocationProcessingCompletedMessage))]
    [KnownType(typeof(ReportExternalLocationReviewCompletedMessage))]
    [KnownType(typeof(ReportSkippedActionMessage))]
    [DataContract]
    public abstract class DataMessageBase
    {
        /// <summary>
        /// Secifies processing service identifier
        /// </summary>
        [DataMember]
        public Guid ProcessingServiceId { get; private set; }

        /// <summary>
        /// Specifies message creation time 
        /// </summary>
        [DataMember]
        public DateTime CreationTime { get; private set; }

        /// <summary>
        /// Specifies message correlation id
        ///  Send id and result have one correlation id. 
        /// </summary>
        [DataMember]
        public Guid CorrelationId { get; private set; }

        /// <summary>
        /// Each message built this way gets a fresh correlation id, so it starts a new send/result
        /// pair rather than joining an existing one.
        /// </summary>
        public DataMessageBase(Guid processingServiceId) : this(processingServiceId, Guid.NewGuid())
        {
        }

        /// <summary>
        /// Pass the correlation id of the request when building its result so both share one id.
        /// CreationTime is taken here in UTC, not at send time.
        /// </summary>
        public DataMessageBase(Guid processingServiceId, Guid correlationId)
        {
            this.ProcessingServiceId = processingServiceId;
            // UTC keeps the timestamps of messages created on different machines comparable
            // regardless of their local time zones.
            this.CreationTime = DateTime.UtcNow;
            this.CorrelationId = correlationId;
        }
    }

    /// <summary>
    /// Collection of data messages.
    /// </summary>
    [DataContract]
    public class DataMessageCollection : DataMessageBase
    {
        /// <summary>
        /// The collection is stored as given, not copied, so later changes by the caller show up in
        /// this message until it is serialized.
        /// </summary>
        public DataMessageCollection(Guid processingServiceId, ICollection<DataMessageBase> messages) : base(processingServiceId)
        {
            Messages = messages;
        }

        /// <summary>
        /// Each element must be a type listed as KnownType on DataMessageBase, or the data contract
        /// serializer cannot write or read it.
        /// </summary>
        [DataMember]
        public ICollection<DataMessageBase> Messages { get; private set; }
    }

    /// <summary>
    /// Message to report a specific external documents of external location which are completed in processing.
    /// </summary>
    [DataContract]
    public class ExternalDocumentReportMessage : DataMessageBase
    {
        [DataMember]
        public Guid ExternalLocation { get; private set; }

        [DataMember]
        public Guid[] CompletedExternalDocuments { get; private set; }

        /// <summary>
        /// The constructor never sets this, so it stays null unless the serializer fills it on the
        /// receiving side.
        /// </summary>
        [DataMember]
        public IDictionary<Guid, string> FailedExternalDocuments { get; private set;}

        /// <summary>
        /// Base is given Guid.Empty, so no processing service is tied to this report.
        /// </summary>
        public ExternalDocumentReportMessage(Guid externalLocation, Guid[] externalDocuments)
            : base(Guid.Empty)
        {
            ExternalLocation = externalLocation;
            CompletedExternalDocuments = externalDocuments;
        }
    }

    /// <summary>
    /// Message to report a specific external location has all the expected external documents come through processing.
    /// </summary>
    [DataContract]
    public class ExternalLocationProcessingCompletedMessage : DataMessageBase
    {
        /// <summary>
        /// One message can mark several external locations complete at once; an empty array marks
        /// none.
        /// </summary>
        [DataMember]
        public Guid [] ExternalLocationsGuid { get; private set; }

        public ExternalLocationProcessingCompletedMessage(Guid [] externalLocationsGuid)
            : base(Guid.Empty)
        {
            ExternalLocationsGuid = externalLocationsGuid;
        }
    }

    /// <summary>
    /// Message to report a specific external location has all the expected external documents come through review.
    /// </summary>
    [DataContract]
    public class ExternalLocationReviewCompletedMessage : DataMessageBase
    {
        [DataMember]
        public Guid[] ExternalLocationsGuid { get; private set; }
        public ExternalLocationReviewCompletedMessage(Guid[] externalLocationGuid)
            : base(Guid.Empty)
        {
            ExternalLocationsGuid = externalLocationGuid;
        }
    }

    /// <summary>
    /// Initilaize work manager with defatault queue service
    /// </summary>
    [DataContract]
    public class InitializeWorkManagerMessage : DataMessageBase
    {
        [DataMember]
        public Guid ServiceSessionId { get; private set; }

        /// <summary>
        /// ProcessingServiceId is left as Guid.Empty; only the session id identifies who is
        /// initializing.
        /// </summary>
        public InitializeWorkManagerMessage(Guid serviceSessionId) : base(Guid.Empty)
        {
            ServiceSessionId = serviceSessionId;
        }
    }

    /// <summary>
    /// Message to report a batch of documents are sent back from processing.
    /// </summary>
    [DataContract]
    public class PostDocumentsMessage : DataMessageBase
    {
        [DataMember]
        public DocumentsBatch Documents { get; private set; }

        /// <summary>
        /// The batch is kept by reference and sent as one unit.
        /// </summary>
        public PostDocumentsMessage(Guid processingServiceId, DocumentsBatch documents) : 
            base(processingServiceId)
        {
            Documents = documents;
        }
    }

    /// <summary>
    /// Message to report a metadata of external documents to be processed.
    /// </summary>
    [DataContract]
    public class PostExternalDocumentsMessage : DataMessageBase
    {
        /// <summary>
        /// Matter id of the task to process those external documents
        /// </summary>
        [DataMember]
        public long MatterId { get; set; }

        /// <summary>
        /// External id of the external documents
        /// </summary>
        [DataMember]
        public Guid ExternalSourceId { get; set; }

        /// <summary>
        /// Document groups which are all external documents to be processed
        /// </summary>
        [DataMember]
        public ExternalDocumentGroupDto[] Groups { get; private set; }

        /// <summary>
        /// MatterId and ExternalSourceId have public setters and may be changed after construction,
        /// unlike Groups.
        /// </summary>
        public PostExternalDocumentsMessage(Guid processingServiceId, long matterId,
            Guid externalSourceId, ExternalDocumentGroupDto[] groups) : base(processingServiceId)
        {
            MatterId = matterId;
            ExternalSourceId = externalSourceId;
            Groups = groups;
        }
    }

    /// <summary>
    /// Message to report a batch of skipped documents from the locaiton.
    /// </summary>
    [DataContract]
    public class PostSkippedDocumentsMessage : DataMessageBase
    {
        [DataMember]
        public DocumentsBatch<SkippedDocumentDto> Documents { get; private set; }

        /// <summary>
        /// Uses the generic DocumentsBatch of SkippedDocumentDto, unlike PostDocumentsMessage,
        /// which uses the non-generic batch.
        /// </summary>
        public PostSkippedDocumentsMessage(Guid processingServiceId, DocumentsBatch<SkippedDocumentDto> documents) :
            base(processingServiceId)
        {
            Documents = documents;
        }
    }

    /// <summary>
    /// Message to report an error with uploading a document
    /// </summary>
[DataContract]
    public class UploadDocumentErrorMessage : DataMessageBase
    {
        /// <summary>
        /// No processing service is known at upload time, so the base id is Guid.Empty; several
        /// uploads can share one error.
        /// </summary>
        public UploadDocumentErrorMessage(Guid[] externalIds, RealTimeProcessingError errorCode, string message) : base(Guid.Empty)
        {
            ExternalIds = externalIds;
            ErrorCode = errorCode;
            Message = message;
        }

        [DataMember]
        public Guid[] ExternalIds { get; private set; }

        [DataMember]
        public RealTimeProcessingError ErrorCode { get; private set; }

        [DataMember]
        public string Message { get; private set; }
    }

    /// <summary>
    /// Message to upload document
    /// </summary>
    [DataContract]
    public class UploadDocumentMessage : DataMessageBase
    {
        [DataMember]
        public long MatterId { get; set; }

        [DataMember]
        public Guid UploadGuid { get; set; }

        [DataMember]
        public ICollection<UploadDocumentGroupDto> DocumentGroups { get; private set; }

        /// <summary>
        /// The groups collection is kept by reference, not copied.
        /// </summary>
        public UploadDocumentMessage(long matterId, Guid uploadGuid, ICollection<UploadDocumentGroupDto> groups) :
            base(Guid.Empty)
        {
            MatterId = matterId;
            UploadGuid = uploadGuid;
            DocumentGroups = groups;
        }
    }

    /// <summary>
    /// Pairs the files of one uploaded document with the info that describes them.
    /// </summary>
    [DataContract]
    public class UploadDocumentGroupDto
    {
        [DataMember]
        public ICollection<UploadDocumentDto> Documents { get; private set; }

        [DataMember]
        public UploadDocumentInfoDto DocumentInfo { get; private set; }

        public UploadDocumentGroupDto
            (ICollection<UploadDocumentDto> documents, UploadDocumentInfoDto documentInfo)
        {
            Documents = documents;
            DocumentInfo = documentInfo;
        }
    }
}
