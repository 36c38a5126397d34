// Stand-in for the platform's collector plug-in base class (Processors.Interface): the host sets
// DestinationDirectory, calls Info, ValidateSettings and CollectFolder, and listens to the events.
using System;
using System.Collections.Generic;
using System.Threading;

namespace BelraRia.EDiscovery.Processors.Interface
{
    public abstract class CollectorBase
    {
        private readonly object raiseLock = new object();

        public abstract CollectorInfo Info { get; }

        /// <summary>
        /// Folder the host wants collected files copied to.
        /// </summary>
        public string DestinationDirectory { get; set; }

        public abstract void CollectFolder(CollectingFolder collectingFolder, CancellationToken cancellationToken);

        public abstract string ValidateSettings(Dictionary<string, string> config);

        public event EventHandler<DocumentFoundEventArgs> DocumentFound;
        public event EventHandler<NewDocumentCollectedEventArgs> DocumentCollected;
        public event EventHandler<ErrorCollectingEventArgs> CollectingError;
        public event EventHandler<CollectingFinishedEventArgs> CollectingFinished;

        protected void RaiseDocumentFound(DocumentFoundEventArgs args) => Raise(DocumentFound, args);

        protected void RaiseDocumentCollected(NewDocumentCollectedEventArgs args) => Raise(DocumentCollected, args);

        protected void RaiseCollectingError(ErrorCollectingEventArgs args) => Raise(CollectingError, args);

        protected void RaiseCollectingFinished(CollectingFinishedEventArgs args) => Raise(CollectingFinished, args);

        /// <summary>
        /// Handlers run synchronously on the raising thread, so the caller can read what they set on
        /// the args right after. Collectors raise from many threads at once; the handlers of one
        /// collector are called one at a time, so a host's handlers need no locking of their own.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler == null)
            {
                return;
            }

            lock (raiseLock)
            {
                handler(this, args);
            }
        }
    }
}
