/*
 * Data contract holding Concordance load-file import settings: the delimiter format object plus
 * export paths, UNC path substitutions, field definitions and I/O retry options, marked for
 * TypeScript interface generation by T4TS. Apart from ConcordanceFormat, every setting is a plain
 * string, so flags and numbers travel unparsed and callers must convert them.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing.Concordance
{
    /// <summary>
    /// Concordance configuration model
    /// </summary>
    [TypeScriptInterface]
    [DataContract]
    public class ConcordanceSettingsDto
    {
        /// <summary>
        /// Configuration of concordance load file format like delimiters
        /// </summary>
        [DataMember]
        public ConcordanceFormatDto ConcordanceFormat { get; set; }
        [DataMember]
        public string DateFormat { get; set; }
        /// <summary>
        /// Though it reads as a yes/no option, it is a string, and the contract puts no limit on
        /// its values.
        /// </summary>
        [DataMember]
        public string SkipFirstLine { get; set; }
        [DataMember]
        public string CSVFile { get; set; }
        [DataMember]
        public string CSVImages { get; set; }
        [DataMember]
        public string ImagesExportPath { get; set; }
        [DataMember]
        public string NativesExportPath { get; set; }
        [DataMember]
        public string TextsExportPath { get; set; }
        /// <summary>
        /// There is one substitution setting for each content kind: images, natives and texts.
        /// </summary>
        [DataMember]
        public string UNCPathSubstitutionImages { get; set; }
        [DataMember]
        public string UNCPathSubstitutionNative { get; set; }
        [DataMember]
        public string UNCPathSubstitutionText { get; set; }
        [DataMember]
        public string FieldsDefinition { get; set; }
        [DataMember]
        public string FieldsDefinitionFromCSV { get; set; }
        [DataMember]
        public string CollectImagesAndNatives { get; set; }
        [DataMember]
        public string BrowseForTextFiles { get; set; }
        [DataMember]
        public string TextFileField { get; set; }
        [DataMember]
        public string ValidateSourceData { get; set; }
        /// <summary>
        /// Both the retry count and the wait in seconds are strings, so they must be parsed before
        /// being used as numbers.
        /// </summary>
        [DataMember]
        public string AttemptsToRetryIoOperation { get; set; }
        [DataMember]
        public string WaitingTimeBetweenAttemptsToRetryIoOperationSeconds { get; set; }
        [DataMember]
        public string MaxFilesInOneFolder { get; set; }
        [DataMember]
        public string StoreTextInMetaData { get; set; }
        [DataMember]
        public string FileStorageConfiguration { get; set; }
    }
}
