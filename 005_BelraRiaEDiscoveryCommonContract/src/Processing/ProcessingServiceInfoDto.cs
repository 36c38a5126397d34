/*
 * Describes one processing service: its GUID, an array of performer strings and a count, all set
 * once by the constructor, which keeps the caller's array reference.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class ProcessingServiceInfoDto
    {
        public ProcessingServiceInfoDto(Guid processingServiceId, 
            string[] performers,
            int count)
        {
            ProcessingServiceId = processingServiceId;
            Performers = performers;
            Count = count;
        }

        [DataMember]
        public Guid ProcessingServiceId { get; private set; }

        [DataMember]
        public string[] Performers { get; private set; }

        [DataMember]
        public int Count { get; private set; }
    }
}
