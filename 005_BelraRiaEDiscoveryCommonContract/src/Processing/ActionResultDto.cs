/*
 * Holds two serializable reports on an action. ActionErrorDto holds an error text and the file or
 * folder it concerns. ActionResultDto holds the timing, status, performer and binary hash of an
 * action that ran.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ActionErrorDto
    {
        [DataMember]
        public long ActionId { get; set; }

        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public PerformerType PerformerType { get; set; }

        [DataMember]
        public string FileOrFolderName { get; set; }

        /// <summary>
        /// Nullable, so whether the item is a file or a folder can be left unstated.
        /// </summary>
        [DataMember]
        public bool? IsFile { get; set; }
    }

    [DataContract]
    public class ActionResultDto
    {
        [DataMember]
        public long LocationId { get; set; }

        [DataMember]
        public long JobId { get; set; }

        [DataMember]
        public long ActionId { get; set; }

        /// <summary>
        /// Elapsed time is stored apart from TimeStarted and TimeFinished, which are nullable and
        /// may be absent.
        /// </summary>
        [DataMember]
        public long ExecutionTimeInMiliseconds { get; set; }

        /// <summary>
        /// Plain int, and no shown code defines what its values mean.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public long PerformerId { get; set; }

        [DataMember]
        public DateTime? TimeStarted { get; set; }

        [DataMember]
        public DateTime? TimeFinished { get; set; }

        [DataMember]
        public string BinaryHashBase64 { get; set; }
    }
}
