/*
 * Sealed data contract of matter-level settings: source path separators and field, inherited
 * metadata field names, extra metadata properties, an NSRL matching switch, the document viewer
 * version and deduplication options; JobData carries it as MatterSettings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public sealed class MatterSettingsDto
    {
        [DataMember]
        public string SourcePathDirectorySeparator { get; set; }

        [DataMember]
        public string SourcePathPathSeparator { get; set; }

        [DataMember]
        public string SourcePathField { get; set; }

        [DataMember]
        public string[] InheritedMetadataFields { get; set; }

        /// <summary>
        /// Keyed by ExtraSettingsEnum, so each extra setting holds at most one string; the
        /// dictionary stays null unless it is assigned.
        /// </summary>
        [DataMember]
        public Dictionary<ExtraSettingsEnum, string> MetadataExtraProperties { get; set; }

        [DataMember]
        public bool NsrlMatchingEnabled { get; set; }

        [DataMember]
        public string DocumentViewerVersion { get; set; }

        [DataMember]
        public string[] ProcessorsToDeduplicate { get; set; }

        [DataMember]
        public bool IgnoreDuplicatesProducedByProcessors { get; set; }
    }
}
