/*
 * Serializable record a processing node sends at registration: its host environment, its version
 * and the performers it manages. Setters are private, so values come only from the constructor or
 * from deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Processing.NodeRegistration
{
    /// <summary>
    /// Holds information about processing node and performers managed by this node
    /// </summary>
    [DataContract]
    public class NodeInfo
    {
        [DataMember]
        public EnvironmentInfo Environment { get; private set; }
        [DataMember]
        public Version Version { get; private set; }
        [DataMember]
        public List<ProcessingServicePerformerInfo> ProcessingServicePerformerInfos { get; private set; }

        /// <summary>
        /// Stores the given references without null checks, so a null list or version is kept and
        /// serialized as null.
        /// </summary>
        public NodeInfo(EnvironmentInfo environment, List<ProcessingServicePerformerInfo> processingServicePerformerInfos, Version version)
        {
            Environment = environment;
            ProcessingServicePerformerInfos = processingServicePerformerInfos;
            Version = version;
        }
    }
}
