/*
 * Event data reporting a change to a document pattern's indexed flag, with the pattern and the
 * flag before and after, all fixed at construction.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class IsIndexedChangedEventArgs : EventArgs
    {
        public DocumentProcessingStepPattern Document { get; private set; }
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        public IsIndexedChangedEventArgs(DocumentProcessingStepPattern document, bool oldValue, bool newValue)
        {
            Document = document;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
