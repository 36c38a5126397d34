/*
 * Adds the task GUID, start date, total document and family counts and the production status to
 * TaskInfoDto. ProductionStatusExtensions.IsTerminalState tells whether that status is final.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    [TypeScriptInterface]
    public class TaskStatusDto: TaskInfoDto
    {
        [DataMember]
        public Guid TaskId { get; set; }
        [DataMember]
        public DateTime? StartDate { get; set; }
        [DataMember]
        public long? DocumentsTotalCount { get; set; }
        [DataMember]
        public long? FamiliesTotalCount { get; set; }
        [DataMember]
        public ProductionStatusDto ProductionStatus { get; set; }
    }
}
