using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages
{
    /// <summary>
    /// Specifies error while performing action on document
    /// </summary>
    [DataContract]
    public class ReportActionErrorMessage : DataMessageBase
    {
        /// <summary>
        /// isFile may be null when the failure does not concern a single file or folder.
        /// </summary>
        public ReportActionErrorMessage(Guid processingServiceId, long actionId, string message, string fileOrFolderName, bool? isFile) 
            : base(processingServiceId)
        {
            ActionId = actionId;
            Message = message;
            FileOrFolderName = fileOrFolderName;
            IsFile = isFile;
        }

        /// <summary>
        /// Specifies action id performing which error has occured.
        /// </summary>
        [DataMember]
        public long ActionId { get; private set; }

        /// <summary>
        /// Specifies error reason message.
        /// </summary>
        [DataMember]
        public string Message { get; private set; }

        /// <summary>
        /// Specifies the file or folder name
        /// </summary>
        [DataMember]
        public string FileOrFolderName { get; private set; }

        /// <summary>
        /// Specifies if inclusion failed file or folder
        /// </summary>
        [DataMember]
        public bool? IsFile { get; private set; }
    }
}
