using System;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    /// <summary>
    /// Settings for message queues between deletion service, index and processing.
    /// Additional message queue <see cref="BelraRia.EDiscovery.Common.Contracts.Common.IMessageQueueSettings"/>.
    /// </summary>
    public interface ICommonDocumentDeletionSettings
    {
        /// <summary>
        /// Number of times to retry message queue access before failing.
        /// </summary>
        int DocumentDeletionMessageQueueIoRetryCount { get; }

        /// <summary>
        /// Time to wait between retries.
        /// </summary>
        TimeSpan DocumentDeletionMessageQueueIoRetryDelay { get; }
  
        /// <summary>
        /// Message queue to express deletion was completed.
        /// </summary>
        string DocumentDeletionResultMessageQueueName { get; }

        /// <summary>
        /// Message queue to tell the index to remove the deleted document.
        /// </summary>
        string DocumentDeletionIndexMessageQueueName { get; }

        /// <summary>
        /// Message queue where the processing service processes the document deletion for legal review.
        /// </summary>
        string DocumentDeletionLegalProcessingMessageQueueName { get; }
    }
}
