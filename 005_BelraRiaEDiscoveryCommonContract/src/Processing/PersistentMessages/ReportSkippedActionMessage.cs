using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Specifies skipped action on document
    /// </summary>
    [DataContract]
    public class ReportSkippedActionMessage : DataMessageBase
    {
        /// <summary>
        /// filterRuleName names the rule that caused the skip, so the skip can be traced back to
        /// the filter that produced it.
        /// </summary>
        public ReportSkippedActionMessage(Guid processingServiceId, ProcessedDocumentDto sourceDocument, ActionResultDto action, string filterRuleName)
            : base(processingServiceId)
        {
            SourceDocument = sourceDocument;
            Action = action;
            FilterRuleName = filterRuleName;
        }

        /// <summary>
        /// Gets the source document.
        /// </summary>
        /// <value>
        /// The source document.
        /// </value>
        [DataMember]
        public ProcessedDocumentDto SourceDocument { get; private set; }

        /// <summary>
        /// Gets the action
        /// </summary>
        /// <value>
        /// The action
        /// </value>
        [DataMember]
        public ActionResultDto Action { get; private set; }

        /// <summary>
        /// Gets the name of the filter rule.
        /// </summary>
        /// <value>
        /// The name of the filter rule.
        /// </value>
        [DataMember]
        public string FilterRuleName { get; private set; }
    }
}
