/*
 * Helpers shared by collectors: reading boolean flags from settings, building one file's metadata
 * dictionary from the properties a settings object asks for, checking that a source folder exists
 * and can be listed, and testing a file against a list of wildcard masks or mime types. FilterFile
 * uses FitsFileNameMask for mask entries and MimeTypeController for mime-type entries, and it
 * looks up the mime type only when a mime-type entry needs it. No state is kept between calls
 * apart from the shared logger.
 */
using System;
using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Collectors.Common.FileMetadata;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using BelraRia.LargePaths;
using BelraRia.ZyIMAGE.ZySCAN;
using log4net;

namespace BelraRia.EDiscovery.Collectors.Common
{
    public static class CollectorHelper
    {
        public const string RetrieveOriginalFolder = "Retrieve Original Folder";
        public const string RetrieveCreatedTimeStamp = "Retrieve Created Timestamp";
        public const string RetrieveModifiedTimeStamp = "Retrieve Modified Timestamp";
        public const string RetrieveAccessedTimeStamp = "Retrieve Accessed Timestamp";
        public const string RetrieveSize = "Retrieve Size";
        public const string RetrieveAttributes = "Retrieve Attributes";

        /// <summary>
        /// A missing key is logged at debug level and gives false. A value that bool.TryParse
        /// rejects also gives false, so only text such as "true" or " True " turns the flag on.
        /// </summary>
        public static bool MetaDataNeeded(IDictionary<string, string> settings, string metaDataKey)
        {
            if (settings.TryGetValue(metaDataKey, out string valueString))
            {
                bool value = false;
                bool.TryParse(valueString, out value);
                return value;
            }
            Logger.Debug("Missing meta data key " + metaDataKey);
            return false;
        }

        /// <summary>
        /// Builds a LargeFileInfoDuck for the path, so it gives the same result the obsolete
        /// overload gives for that info.
        /// </summary>
        public static Dictionary<string, string> GetFileMetaData(IFilePropertiesToRetrieve settings, string fileName)
        {
            LargeFileInfoDuck info = new LargeFileInfoDuck(fileName);
            return InternalGetFileMetaData(settings, info);
        }

        [Obsolete("This method is deprecated, please use GetFileMetaData(IFilePropertiesToRetrieve settings, string fileName) instead")]
        public static Dictionary<string, string> GetFileMetaData(IFilePropertiesToRetrieve settings, LargeFileInfoDuck info)
        {
            return InternalGetFileMetaData(settings, info);
        }

        /// <summary>
        /// The result always holds the original file name, and each flag that is set adds one more
        /// entry, so with every flag off there is a single key. Timestamps are taken from the UTC
        /// values and formatted by FromDateTimeToFriendlyTime.
        /// </summary>
        private static Dictionary<string, string> InternalGetFileMetaData(IFilePropertiesToRetrieve settings, LargeFileInfoDuck info)
        {
            Dictionary<string, string> metaData = new Dictionary<string, string>()
            {
                [FieldNames.OriginalFileName] = info.FileName
            };
            if (settings.RetrieveOriginalFolder)
            {
                // Trailing backslashes are removed, so a folder path ending in '\' is stored
                // without it.
                metaData.Add(FieldNames.OriginalFolder, info.DirectoryName.TrimEnd('\\'));
            }
            if (settings.RetrieveCreatedTimeStamp)
            {
                metaData.Add(FieldNames.CreationTimestamp, info.CreationTimeUtc.FromDateTimeToFriendlyTime());
            }
            if (settings.RetrieveModifiedTimeStamp)
            {
                metaData.Add(FieldNames.ModifiedTimestamp, info.LastWriteTimeUtc.FromDateTimeToFriendlyTime());
            }
            if (settings.RetrieveAccessedTimeStamp)
            {
                metaData.Add(FieldNames.AccessedTimestamp, info.LastAccessTimeUtc.FromDateTimeToFriendlyTime());
            }
            if (settings.RetrieveSize)
            {
                metaData.Add(FieldNames.Size, info.Length.ToString());
            }
            if (settings.RetrieveAttributes)
            {
                metaData.Add(FieldNames.Attributes, info.Attributes.GetAttributesString());
            }
            return metaData;
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure, which is logged and thrown as
        /// CollectorException: a null, empty or blank name, a folder that LargePathDirectory.Exists
        /// does not find, and a folder whose entries can't be listed.
        /// </summary>
        public static void AssertSourceFolderIsReadable(string sourceFolderName)
        {
            
            if (string.IsNullOrWhiteSpace(sourceFolderName))
            {
                Logger.Error("Source folder isn't filled");
                throw new CollectorException("Source folder name is null or empty or consists only of white-space");
            }
            if (!LargePathDirectory.Exists(sourceFolderName))
            {
                Logger.Error($"Source folder {sourceFolderName} not found");
                throw new CollectorException($"Folder {sourceFolderName} not found");
            }
            try
            {
                // The entries are discarded. The listing only proves the folder can be read, and
                // any exception it raises ends in the catch below.
                LargePathDirectory.GetFileSystemEntries(sourceFolderName);
            }
            catch (Exception ex)
            {
                Logger.Error("Can't acces folder " + sourceFolderName, ex);
                // The original exception goes only to the log; the thrown CollectorException
                // carries just the folder name.
                throw new CollectorException("Can't access folder " + sourceFolderName);
            }
        }

        /// <summary>
        /// Turns a wildcard mask into a case-insensitive regex anchored at the start. A trailing
        /// '*' leaves the end open; after a dot, the dot and what follows become optional, so
        /// "report.*" matches "REPORT" as well as "report.pdf" but not "reportcard.pdf"; without
        /// it the match must reach the end of the name.
        /// </summary>
        public static bool FitsFileNameMask(string fileName, string fileMask)
        {
            // Without a trailing '*' the pattern ends with '$', so "*.txt" becomes ^.*\.TXT$ and
            // must match the whole name.
            string maskEnd = "$";
            if (fileMask.EndsWith("*"))
            {
                // All trailing stars and then all trailing dots are removed. "*.*" leaves "*" with
                // the optional-extension end, giving ^.*([.].*)?$, which fits any name. "rep*"
                // leaves "REP" with no end anchor, so it fits any name that starts with it.
                fileMask = fileMask.TrimEnd('*');
                maskEnd = fileMask.EndsWith(".") ? "([.].*)?$" : string.Empty;
                fileMask = fileMask.TrimEnd('.');
            }
            // Both mask and name are upper-cased, every regex character of the mask is escaped to
            // match literally, then '*' becomes any run of characters and '?' exactly one.
            var filter = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(fileMask.ToUpperInvariant()).Replace("\\*", ".*").Replace("\\?", ".") + maskEnd);
            return filter.IsMatch(fileName.ToUpperInvariant());
        }

        /// <summary>
        /// Filter the file on provided extensions, mimetypes are case insesnsitive
        /// </summary>
        public static FilterResult FilterFile(List<FileExtensionInfo> fileExtensions, string fileName, string mimeType = null)
        {
            // A blank mimeType counts as unknown, so it is looked up when the first mime-type
            // entry is met.
            bool mimeTypeDetermined = !string.IsNullOrWhiteSpace(mimeType);
            foreach (FileExtensionInfo fileExtension in fileExtensions)
            {
                if (fileExtension.IsMimeType)
                {
                    // The lookup runs at most once per call, and only when a mime-type entry is
                    // reached, so a list holding only masks never opens the file. An exception
                    // from GetMimeType is not caught here.
                    if (!mimeTypeDetermined)
                    {
                        MimeTypeController mimeTypeManager = new MimeTypeController();
                        mimeType = mimeTypeManager.GetMimeType(fileName);
                        mimeTypeDetermined = true;
                        // A blank answer is stored as null, so this and later mime-type entries
                        // cannot match. The flag stays set, so the file is not read again.
                        if (string.IsNullOrWhiteSpace(mimeType))
                        {
                            mimeType = null;
                        }

                    }
                    
                    // Entries flagged as mime types are compared with the mime type ignoring case.
                    if (mimeType != null && string.Equals(fileExtension.Extension, mimeType, StringComparison.OrdinalIgnoreCase))
                    {
                        // Entries are tried in list order and the first hit wins; a mime-type hit
                        // reports no extension.
                        return new FilterResult(true, mimeType, null);
                    }
                }
                else
                {
                    LargePathFileInfo file = new LargePathFileInfo(fileName);
                    if (FitsFileNameMask(file.Name, fileExtension.Extension))
                    {
                        // A mask hit reports the mask itself as Extension, together with whatever
                        // mime type is known so far, which may be null or the caller's value.
                        return new FilterResult(true, mimeType, fileExtension.Extension);
                    }
                }
            }
            // Also reached with an empty list. The mime type known so far is still returned: null
            // after a failed lookup, or the caller's value if no lookup ran.
            return new FilterResult(false, mimeType, null);
        }

        /// <summary>
        /// Immutable outcome of FilterFile. Extension is set only when a mask matched.
        /// </summary>
        public class FilterResult
        {
            public readonly bool IsMatch;
            public readonly string MimeType;
            public readonly string Extension;

            public FilterResult(bool isMatch, string mimeType, string extension)
            {
                IsMatch = isMatch;
                MimeType = mimeType;
                Extension = extension;
            }
        }

        public static void FromZyTextToXML(
            string inputFile,
            string outputFile)
        {
            Logger.DebugFormat("Convert zytxt {0} to {1}", inputFile, outputFile);
            try
            {
                ZySCANTextToXmlConverter.Convert(inputFile, outputFile);
            }
            catch (Exception ex)
            {
                // Any converter failure is rethrown as a plain Exception naming the input file,
                // with the original kept as the inner exception.
                throw new Exception("Conversion from txt to xml of '" + inputFile + "' failed", ex);
            }
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(CollectorHelper));
    }
}
