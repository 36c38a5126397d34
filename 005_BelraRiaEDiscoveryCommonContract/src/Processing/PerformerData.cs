/*
 * Describes one performer that a job may run: its id, type, name, configuration name, assembly
 * type name and assembly location, flags for concurrency and 64-bit support, a priority and a
 * metadata-only flag. JobData holds these in its Performers dictionary under a long id. Because
 * the setters are private, values come only from the constructor or from deserialization.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class PerformerData
    {
        /// <summary>
        /// Assigns each argument to the matching property in parameter order without validation, so
        /// null or empty strings are stored as passed.
        /// </summary>
        public PerformerData(long performerId, PerformerType performerType,
            string performerName,
            string performerConfigurationName,
            string performerAssemblyTypeName,
            string performerAssemblyLocation,
            bool performerSupportsConcurrency,
            bool performerSupportsX64Mode, 
            int priority,
            bool onlyMetaData
            )
        {
            PerformerId = performerId;
            PerformerType = performerType;
            PerformerName = performerName;
            PerformerConfigurationName = performerConfigurationName;
            PerformerAssemblyTypeName = performerAssemblyTypeName;
            PerformerAssemblyLocation = performerAssemblyLocation;
            PerformerSupportsConcurrency = performerSupportsConcurrency;
            PerformerSupportsX64Mode = performerSupportsX64Mode;
            Priority = priority;
            OnlyMetaData = onlyMetaData;
        }

        [DataMember]
        public long PerformerId { get; private set; }

        [DataMember]
        public PerformerType PerformerType { get; private set; }

        [DataMember]
        public string PerformerName { get; private set; }

        [DataMember]
        public string PerformerConfigurationName { get; private set; }

        [DataMember]
        public string PerformerAssemblyTypeName { get; private set; }

        [DataMember]
        public string PerformerAssemblyLocation { get; private set; }

        [DataMember]
        public bool PerformerSupportsConcurrency { get; private set; }

        [DataMember]
        public bool PerformerSupportsX64Mode { get; private set; }

        [DataMember]
        public int Priority { get; private set; }

        [DataMember]
        public bool OnlyMetaData { get; private set; }
    }
}
