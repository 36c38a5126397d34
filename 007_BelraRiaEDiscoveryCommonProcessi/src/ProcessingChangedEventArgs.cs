/*
 * Event data reporting that a processor's assignment to a document pattern changed, with the
 * processor id and the flag before and after, all fixed at construction.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class ProcessingChangedEventArgs : EventArgs
    {
        public DocumentProcessingStepPattern Document { get; private set; }
        public string ProcessorId { get; private set; }
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        /// <summary>
        /// The outputDocument argument becomes the Document property.
        /// </summary>
        public ProcessingChangedEventArgs(DocumentProcessingStepPattern outputDocument, string processorId, bool oldValue, bool newValue)
        {
            Document = outputDocument;
            ProcessorId = processorId;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
