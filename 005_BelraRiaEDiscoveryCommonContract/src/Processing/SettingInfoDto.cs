/*
 * Describes one setting: name, editor, default value, type, whether a value is required, the
 * possible values, flags, pattern, description and label; marked both as a data contract and for
 * TypeScript interface generation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    [T4TS.TypeScriptInterface]
    public class SettingInfoDto
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Editor { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string SettingType { get; set; }

        [DataMember]
        public bool IsValueRequired { get; set; }

        /// <summary>
        /// Kept as a list of key/value pairs rather than a dictionary, so the order is preserved
        /// and keys may repeat.
        /// </summary>
        [DataMember]
        public List<KeyValuePair<string, string>> PossibleValues { get; set; }

        [DataMember]
        public byte Flags { get; set; }

        [DataMember]
        public string Pattern { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Label { get; set; }
    }
}
