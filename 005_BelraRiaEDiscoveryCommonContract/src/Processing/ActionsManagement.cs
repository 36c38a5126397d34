using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Contains extra settings.
    /// </summary>
    public enum ExtraSettingsEnum
    {
        /// <summary>
        /// Id of a job.
        /// </summary>
        JobId,

        /// <summary>
        /// Id of a matter.
        /// </summary>
        MatterId,

        /// <summary>
        /// Name of a custodian.
        /// </summary>
        Custodian,

        /// <summary>
        /// Name of a source.
        /// </summary>
        Source,

        /// <summary>
        /// Name of a matter.
        /// </summary>
        MatterName,

        /// <summary>
        /// Hash of a binary in Base64.
        /// </summary>
        BinaryHashBase64,

        /// <summary>
        /// Mime type of a document.
        /// </summary>
        DocumentMimeType,

        /// <summary>
        /// Id of a document.
        /// </summary>
        DocumentId,

        /// <summary>
        /// <para>Id of a parent document (if exists).</para>
        /// <para>
        /// The parent document is the document that is the direct parent of the extracted child document.
        /// For example, when an EML is extracted from an MBox, the EML would have the MBox as parent.
        /// </para>
        /// <remarks>
        /// <para>May be NULL in case the document is a root document.</para>
        /// </remarks>
        /// </summary>
        ParentId,

        /// <summary>
        /// Name of a performer.
        /// </summary>
        PerformerName,

        /// <summary>
        /// Name of a performer that creates this action.
        /// </summary>
        SourceActionPerformerName,

        /// <summary>
        /// Name of a local output. 
        /// </summary>
        PerformerOutputPinName,

        /// <summary>
        /// Local file path of a document.
        /// </summary>
        ExtractionPath,

        /// <summary>
        /// Mime type of further extractions (if any) allowed.
        /// </summary>
        ExtractionPathMimeTypes,

        /// <summary>
        /// The number of received attempts.
        /// </summary>
        Attempt,

        /// <summary>
        /// Document viewer version.
        /// </summary>
        DocumentViewerVersion,

        /// <summary>
        /// OIT Proc type.
        /// </summary>
        OitProcType,

        /// <summary>
        /// Id of a tenant.
        /// </summary>
        TenantId
    }

    /// <summary>
    /// Action duplicate documents check strategy.
    /// </summary>
    public enum ActionDuplicateDocumentsCheckStrategy
    {
        /// <summary>
        /// OIT is not used. Duplicate documents check is not performing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Using proxy service for checking duplicate documents.
        /// </summary>
        Proxy = 1,

        /// <summary>
        /// Using duplicate documents cache in the service proxy.
        /// </summary>
        Cache = 2,
    }

    /// <summary>
    /// Actions created specifically for one job.
    /// </summary>
    [ServiceContract]
    public interface IActionsManagement
    {
        /// <summary>
        /// Gets actions generated during job executions.
        /// </summary>
        /// <param name="sessionId">Id of a session.</param>
        /// <param name="processingServiceInfo"><see cref="ProcessingServiceInfoDto"/></param>
        [OperationContract]
        ActionDataDTO[] GetActions(Guid sessionId, ProcessingServiceInfoDto processingServiceInfo);

        /// <summary>
        /// Starts executions of actions.
        /// </summary>
        /// <param name="nodeGuid">Unique identifier of a node.</param>
        /// <param name="sessionId">Id of a session.</param>
        [OperationContract]
        bool StartActions(Guid nodeGuid, Guid sessionId);

        /// <summary>
        /// Stops executions of actions.
        /// </summary>
        /// <param name="nodeGuid">Unique identifier of a node.</param>
        /// <param name="sessionId">Id of a session.</param>
        [OperationContract]
        void CancelStartActions(Guid nodeGuid, Guid sessionId);
    }

    /// <summary>
    /// Source relation with parent type.
    /// </summary>
    [DataContract]
    public enum SourceRelationDto
    {
        /// <summary>
        /// Considered the same logical document to avoid duplicate edrm contents and binaries. This
        /// only allows for one content item per binary.
        /// </summary>
        [EnumMember]
        LogicallySameDocument,

        /// <summary>
        /// Source which contains an item which can be logically separated into multiple documents.
        /// </summary>
        [EnumMember]
        SourceContainsItem,

        /// <summary>
        /// Source document containing a single document with fixed date attributes which can be
        /// collected as a stand-alone document.
        /// </summary>
        [EnumMember]
        CollectedDocument,
    }
}
