/*
 * Middle layer of the production task chain. It adds produced document, family and page counts,
 * end date and size, the Bates number range and skipped natives to TaskStatisticsDto's totals, and
 * TaskStatusDto builds on it.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    [TypeScriptInterface]
    public class TaskInfoDto : TaskStatisticsDto
    {
        [DataMember]
        public long DocumentsProducedCount { get; set; }
        [DataMember]
        public long FamiliesProducedCount { get; set; }
        [DataMember]
        public long PagesProducedCount { get; set; }

        /// <summary>
        /// EndDate and EndSize are nullable and stay null until they are set.
        /// </summary>
        [DataMember]
        public DateTime? EndDate { get; set; }
        [DataMember]
        public long? EndSize { get; set; }
        [DataMember]
        public string BatesNumbersFrom { get; set; }
        [DataMember]
        public string BatesNumbersTo { get; set; }

        [DataMember]
        public long NumberOfSkippedNatives { get; set; }
    }
}
