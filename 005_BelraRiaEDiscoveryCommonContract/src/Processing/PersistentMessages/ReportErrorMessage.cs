using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Specifies error while performing action on document
    /// </summary>
    [DataContract]
    public class ReportErrorMessage : DataMessageBase
    {
        /// <summary>
        /// The errors list is stored by reference; adding to it after construction changes what is
        /// sent.
        /// </summary>
        public ReportErrorMessage(Guid processingServiceId, ProcessedDocumentDto sourceDocument, ActionResultDto failedAction, List<string> errors) : base(processingServiceId)
        {
            SourceDocument = sourceDocument;
            FailedAction = failedAction;
            Errors = errors;
        }

        [DataMember]
        public ProcessedDocumentDto SourceDocument { get; private set; }

        /// <summary>
        /// Specifies action performing which error has occured.
        /// </summary>
        [DataMember]
        public ActionResultDto FailedAction { get; private set; }

        /// <summary>
        /// Specifies error reason message.
        /// </summary>
        [DataMember]
        public List<string> Errors { get; private set; }
    }
}
