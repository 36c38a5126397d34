// Stand-in for the platform's collector event arguments (Processors.Interface).
using System;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public class DocumentFoundEventArgs : EventArgs
    {
        public DocumentFoundEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        /// <summary>
        /// True unless a handler declines the document.
        /// </summary>
        public bool CollectDocument { get; set; } = true;
    }

    public class NewDocumentCollectedEventArgs : EventArgs
    {
        public NewDocumentCollectedEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        /// <summary>
        /// Set when the document was collected with an error.
        /// </summary>
        public Exception Exception { get; set; }
    }

    public class ErrorCollectingEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class CollectingFinishedEventArgs : EventArgs
    {
    }
}
