using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Processing.Document;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Rule set holding indexing, deletion and per-processor processing patterns for documents.
    /// Each state is kept as a set of patterns, so one pattern can stand for many documents. Every
    /// setter has a matching change event, and Clear raises its own Cleared event. ToXml and
    /// DeepClone must carry all three sets, or a copy or saved form would lose rules.
    /// </summary>
    public interface IProcessRules
    {
        #region Indexing

        /// <summary>
        /// Returns all indexed documents and matched indexing patterns.
        /// </summary>
        /// <returns></returns>
        IEnumerable<DocumentProcessingStepPattern> GetAllIndexedDocuments();

        /// <summary>
        /// Returns true if the found document that matches the given document pattern is added to the indexing.
        /// </summary>
        /// <param name="document">Pattern to find a document.</param>
        /// <returns>True if document is indexed or false if not.</returns>
        bool IsIndexed(DocumentProcessingStepPattern document);

        /// <summary>
        /// Add or remove the pattern to define the indexing state of a set of documents.
        /// </summary>
        /// <param name="document">Pattern that defines indexing states of a set of documents.</param>
        /// <param name="value">True to add pattern to the indexing list. False to remove it.</param>
        void SetIndexed(DocumentProcessingStepPattern document, bool value);

        /// <summary>
        /// Event that is raised when <see cref="SetIndexed(DocumentProcessingStepPattern,bool)"/> is called.
        /// </summary>
        event EventHandler<IsIndexedChangedEventArgs> IsIndexedChanged;

        #endregion

        #region Delete

        /// <summary>
        /// Returns all deleted documents and matched deleted pattern.
        /// </summary>
        /// <returns></returns>
        IEnumerable<DocumentProcessingStepPattern> GetAllDeletedDocuments();

        /// <summary>
        /// Returns true if the found document that matches the given document pattern is added to the delete.
        /// </summary>
        /// <param name="document">Pattern to find a document.</param>
        /// <returns>True if document is marked for deletion.</returns>
        bool IsDeleted(DocumentProcessingStepPattern document);

        /// <summary>
        /// Add or remove the pattern to define the delete state of a set of documents.
        /// </summary>
        /// <param name="document">Pattern to query for the delete state.</param>
        /// <param name="value">True to add a pattern. False to remove it.</param>
        void SetDeleted(DocumentProcessingStepPattern document, bool value);

        /// <summary>
        /// Event that is raised when <see cref="SetDeleted(DocumentProcessingStepPattern,bool)"/> is called.
        /// </summary>
        event EventHandler<IsDeletedChangedEventArgs> IsDeletedChanged;

        #endregion

        #region General Processing

        /// <summary>
        /// Returns all processing rules as full patterns.
        /// </summary>
        /// <returns></returns>
        IEnumerable<DocumentProcessingRule> GetAllProcessingRules();

        /// <summary>
        /// Returns true is the document that matches the given pattern has processing rules for this processor.
        /// </summary>
        /// <param name="document">Pattern to look for processed state.</param>
        /// <param name="processorId">For what processor.</param>
        /// <returns>True if already processed by the given processor.</returns>
        bool IsProcessedBy(DocumentProcessingStepPattern document, string processorId);

        /// <summary>
        /// Adds or removes a pattern for the processing state of set og documents.
        /// </summary>
        /// <param name="document">Document pattern.</param>
        /// <param name="processorId">For what processor is processing done.</param>
        /// <param name="value">True if for set of documents is processing done. False if not.</param>
        void SetProcessedBy(DocumentProcessingStepPattern document, string processorId, bool value);

        /// <summary>
        /// Event that is called when the result of <see cref="SetProcessedBy"/> is changed.
        /// </summary>
        event EventHandler<ProcessingChangedEventArgs> IsProcessedChanged;

        #endregion

        /// <summary>
        /// Clears all the rules.
        /// </summary>
        void Clear();

        /// <summary>
        /// Event that is raised when rules are cleared.
        /// </summary>
        event EventHandler Cleared;

        /// <summary>
        /// Serialize this object to XNode.
        /// </summary>
        /// <returns>XML representation of this object.</returns>
        XElement ToXml();

        /// <summary>
        /// Creates and returns a deep copy of this object.
        /// </summary>
        /// <returns></returns>
        IProcessRules DeepClone();
    }
}
