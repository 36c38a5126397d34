using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Concordance
{
    /// <summary>
    /// Concordance load file format model
    /// </summary>
    [TypeScriptInterface]
    [DataContract]
    public class ConcordanceFormatDto
    {
        /// <summary>
        /// Field delimiter character
        /// </summary>
        [DataMember]
        public int Comma{ get; set; }
        /// <summary>
        /// Quote and Newline, like Comma, hold the character as an int code.
        /// </summary>
        [DataMember]
        public int Quote { get; set; }
        [DataMember]
        public int Newline { get; set; }
    }
}
