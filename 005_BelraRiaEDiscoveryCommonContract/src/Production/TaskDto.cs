/*
 * Serializable production task request: name, a free-form data string, output path, the legal
 * production GUID and the creating user.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    public class TaskDto
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Data { get; set; }

        [DataMember]
        public string OutputPath { get; set; }

        [DataMember]
        public Guid LegalProductionId { get; set; }

        [DataMember]
        public string CreatedBy { get; set; }
    }
}
