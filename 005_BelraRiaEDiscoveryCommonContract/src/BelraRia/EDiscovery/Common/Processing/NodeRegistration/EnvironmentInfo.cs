using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Processing.NodeRegistration
{
    /// <summary>
    /// Holds information about host running processing node
    /// </summary>
    [DataContract]
    public class EnvironmentInfo
    {
        /// <summary>
        /// Current user name
        /// </summary>
        [DataMember]
        public string UserName { get; private set; }
        /// <summary>
        /// Current OS version
        /// </summary>
        [DataMember]
        public string OSVersion { get; private set; }
        /// <summary>
        /// Processor count
        /// </summary>
        [DataMember]
        public int ProcessorCount { get; private set; }
        /// <summary>
        /// Is process running in 64-bit mode
        /// </summary>
        [DataMember]
        public bool Is64BitProcess { get; private set; }
        /// <summary>
        /// Is machine OS 64 bit or 32 bit
        /// </summary>
        [DataMember]
        public bool Is64BitOperatingSystem { get; private set; }

        /// <summary>
        /// Values are set only here; the setters are private, so the data contract serializer fills
        /// them on the receiving side.
        /// </summary>
        public EnvironmentInfo(string userName, string osVersion, int processorCount, bool is64BitProcess, bool is64BitOperatingSystem)
        {
            UserName = userName;
            OSVersion = osVersion;
            ProcessorCount = processorCount;
            Is64BitProcess = is64BitProcess;
            Is64BitOperatingSystem = is64BitOperatingSystem;
        }
    }
}
