/*
 * Holds string keys for collector configuration entries, plus the separator and terminator values
 * used when splitting or joining source and extraction paths. All members are static readonly
 * rather than const, so referencing assemblies read them at run time instead of copying the values
 * in at build time.
 */
namespace BelraRia.EDiscovery.Common.Constants
{
    /// <summary>
    /// NOTE: These are Collector configurations
    /// </summary>
    public static class CollectorSettings
    {
        public static readonly string SettingFileSystemEntry = "FileSystemEntry";
        /// <summary>
        /// Unlike the other keys here, this one contains spaces, so a lookup must match the text
        /// exactly, spaces included.
        /// </summary>
        public static readonly string SettingDetectSplitArchives = "Detect Split Archives Enabled";

        public static readonly string SettingSearchWordsName = "SearchWords";
        public static readonly string SettingPasswordName = "Password";
        public static readonly string SettingLocalFolderName = "LocalFolderName";
        public static readonly string SettingCollectionFileDataRange = "FileDateRange";
        public static readonly string SettingExtractedProperties = "ExtractedProperties";
        public static readonly string MetadataFromSettingsPrefix = "MetadataFromSettings_";

        /// <summary>
        /// This is a single space char, while the terminator below is a two-character string, so
        /// split calls and end checks need different overloads.
        /// </summary>
        public static readonly char ExtractionPathSeparator = ' ';
        /// <summary>
        /// The source path separator
        /// </summary>
        public static readonly char SourcePathSeparator = ';';
        /// <summary>
        /// The extraction path terminator
        /// </summary>
        public static readonly string ExtractionPathTerminator = "00";
    }
}
