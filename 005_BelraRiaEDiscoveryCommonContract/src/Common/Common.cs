using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    /// <summary>
    /// Possible production apply levels
    /// </summary>
    [DataContract]
    [TypeScriptEnum]
    public enum ApplyLevelDto
    {
        /// <summary>
        /// Document based production
        /// </summary>
        [EnumMember]
        Document,

        /// <summary>
        /// Family based production
        /// </summary>
        [EnumMember]
        Family,
    }

    /// <summary>
    /// OIT storage of processed documents.
    /// </summary>
    public interface IActionData
    {
        /// <summary>
        /// Identifier of the processing service that created the action.
        /// </summary>
        long PerformerId { get; }
    }

    /// <summary>
    /// Document metadata.
    /// </summary>
    public interface IDocumentInfo
    {
        /// <summary>
        /// Mime type of document.
        /// </summary> 
        string MimeType { get; }

        /// <summary>
        /// Filename extension.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// Name of pin to pipe event to.
        /// </summary>
        string PerformerOutputPinName { get; }

        /// <summary>
        /// Attached file size.
        /// </summary>
        long Size { get; }
    }

    /// <summary>
    /// <para>Settings for the processing message queue</para>
    /// </summary>
    public interface IMessageQueueSettings
    {
        /// <summary>
        /// Host of where the job processing message queue is running
        /// </summary>
        string ProcessingMessageQueueHost { get; }

        /// <summary>
        /// Host of where the review message queue is running
        /// </summary>
        string ReviewMessageQueueHost { get; }
    }

    /// <summary>
    /// These are key names for per-user key-value storage. Each value comes from nameof, so
    /// renaming a constant also changes the stored key, and entries saved under the old name are no
    /// longer found.
    /// </summary>
    public static class UserKeyValueStorageKeys
    {
        /// <summary>
        /// The value is the literal text "Color", which matches the member name.
        /// </summary>
        public const string Color = nameof(Color);
    }
}
