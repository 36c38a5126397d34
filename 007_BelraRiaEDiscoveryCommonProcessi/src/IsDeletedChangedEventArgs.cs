/*
 * Event data carrying a DocumentProcessingStepPattern and its deleted flag before and after a
 * change; the properties are assigned only in the constructor.
 */
using System;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class IsDeletedChangedEventArgs : EventArgs
    {
        public DocumentProcessingStepPattern Document { get; private set; }
        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }

        public IsDeletedChangedEventArgs(DocumentProcessingStepPattern document, bool oldValue, bool newValue)
        {
            Document = document;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
