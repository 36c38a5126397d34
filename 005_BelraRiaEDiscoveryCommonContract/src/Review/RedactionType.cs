using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Review
{
    /// <summary>
    /// Redaction types.
    /// </summary>
    [TypeScriptEnum]
    [DataContract]
    public enum RedactionType : byte
    {
        /// <summary>
        /// Applied on image.
        /// </summary>
        [EnumMember]
        Zone    = 0,
        
        /// <summary>
        /// Applied to all image pages.
        /// </summary>
        [EnumMember]
        Page    = 1,

        /// <summary>
        /// Automatically detected.
        /// </summary>
        [EnumMember]
        Auto    = 2
    }
}
