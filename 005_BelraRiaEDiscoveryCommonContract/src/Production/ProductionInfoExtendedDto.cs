/*
 * Production summary that adds id, matter, name, creation date, creator and production type to
 * TaskStatusDto. It therefore carries the whole chain TaskStatisticsDto, TaskInfoDto,
 * TaskStatusDto. Its Id is a string, while TaskStatusDto's TaskId is a Guid.
 */
using System;
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [TypeScriptInterface]
    [DataContract]
    public class ProductionInfoExtendedDto : TaskStatusDto
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public long MatterId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime DateCreated { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
        [DataMember]
        public ProductionTypeDto ProductionType { get; set; }
    }
}
