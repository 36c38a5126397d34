/*
 * Reads a document's extraction path, a list of ids whose last entry is the document and whose
 * entry before that is its direct parent. Parallel lists of mime types and source paths share the
 * path's indexes. From these the methods pick out the original id, the family head, parents, file
 * names, and path prefixes of ancestors not yet excluded, and they build string forms through
 * ExtractionPathConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Tools
{
    public class ExtractionPathHelper
    {
        public struct FamilyData
        {
            public long OriginalId { get; set; }

            public long ParentId { get; set; }

            public long FamilyId { get; set; }

            public string OriginalMimeType { get; set; }
        }

        /// <summary>
        /// For a path such as a\b\c.txt the name group captures c.txt; a string with no backslash
        /// does not match.
        /// </summary>
        private static readonly Regex FileNameRegex = new Regex(@"(?!\\.+\\)(?:\\(?<name>.+))", RegexOptions.Compiled);

        public static string GetOriginalMimeTypeFromExtractionMimeTypes(string extractionMimeTypes)
        {
            // Last throws on a blank string, because a blank string parses to an empty array.
            return ExtractionPathConverter.FromStringToStringArray(extractionMimeTypes).Last();
        }

        public static long GetOriginalIdFromExtractionPath(string extractionPath)
        {
            return ExtractionPathConverter.FromStringToLongArray(extractionPath).Last();
        }

        public static FamilyData GetFamilyDataFromExtractionPath(string extractionPathString, string extractionMimeTypesString, ICollection<string> knownFamilyTypes)
        {
            // ParentId -1 means none: it stays when no mime type is a known family type or when
            // the match is the final entry.
            var result = new FamilyData { ParentId = -1 };
            var extractionPath = ExtractionPathConverter.FromStringToLongArray(extractionPathString);
            var extractionMimeTypes = ExtractionPathConverter.FromStringToStringArray(extractionMimeTypesString);

            result.OriginalId = extractionPath.Last();
            result.OriginalMimeType = extractionMimeTypes.Last();
            result.FamilyId = result.OriginalId;

            // The earliest matching mime type wins; both lists are read by the same index, so they
            // must line up.
            for (var i = 0; i < extractionMimeTypes.Length; i++)
            {
                var mimeType = extractionMimeTypes[i];

                if (knownFamilyTypes.Contains(mimeType))
                {
                    result.FamilyId = extractionPath[i];
                    // A match on the final entry makes the document its own family head, with no
                    // parent set.
                    if (extractionPath.Length - i <= 1)
                    {
                        break;
                    }

                    // This is always the entry before the last; e.g. path 10,20,30,40 with the
                    // family type at index 1 gives FamilyId 20 and ParentId 30.
                    result.ParentId = extractionPath.Skip(i).SkipLast(1).LastOrDefault();
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// On failure it returns false with a message that keeps a {0} placeholder for the document
        /// id. Out values set before a failing check are kept, so a source length mismatch still
        /// yields the mime type and file name.
        /// </summary>
        public static bool GetFamilyDataFromExtractionPath(long familyId, string sourcesString, byte[] extractionPathBytes, string extractionMimeTypesString, out string originalMimeType, out string originalFileName, out string errorMessage)
        {
            var sources = SourcePathStringToArray(sourcesString);
            var extractionPath = ExtractionPathConverter.FromBytesToLongArray(extractionPathBytes);
            var familyIndex = Array.IndexOf(extractionPath, familyId);
            originalMimeType = String.Empty;
            originalFileName = String.Empty;

            if (familyIndex != -1)
            {
                var extractionMimeTypes = ExtractionPathConverter.FromStringToStringArray(extractionMimeTypesString);

                if (extractionPath.Length == extractionMimeTypes.Length)
                {
                    originalMimeType = extractionMimeTypes[familyIndex];
                }
                else
                {
                    errorMessage = "extractionpath and extractionpathmimetypes does not have the same length for documentid {0}";
                    return false;
                }

                // The file name is read before the source length check below, and only when the
                // index is in range.
                if (familyIndex < sources.Length)
                {
                    var nextSource = sources[familyIndex];
                    originalFileName = GetFileName(nextSource);
                }

                if (extractionPath.Length != sources.Length)
                {
                    errorMessage = "extractionpath and sourcepath does not have the same length for documentid {0}";
                    return false;
                }
            }
            else
            {
                errorMessage = String.Concat("FamilyId ", familyId, " not in extraction path of documentid {0}");
                return false;
            }

            errorMessage = String.Empty;
            return true;
        }

        /// <summary>
        /// Scans from the end, so the id nearest the document that the selector accepts wins; e.g.
        /// path 10,20,30 with originalId 30 and a selector accepting only 10 gives 10.
        /// </summary>
        public static bool TryGetParentId(byte[] extractionPathBytes, long originalId, Func<long, bool> selector, out long parentId)
        {
            var extractionPath = ExtractionPathConverter.FromBytesToLongArray(extractionPathBytes);

            for (var i = extractionPath.Length - 1; i >= 0; i--)
            {
                var id = extractionPath[i];

                if (id != originalId && selector(id))
                {
                    parentId = id;
                    return true;
                }
            }

            parentId = default(long);
            return false;
        }

        /// <summary>
        /// Input that does not match is returned unchanged, e.g. a bare file name.
        /// </summary>
        public static string GetFileName(string nextSource)
        {
            var match = FileNameRegex.Match(nextSource);
            if (!match.Success)
            {
                return nextSource;
            }

            return match.Groups["name"].Value;
        }


        /// <summary>
        /// Walks back from the parent, yielding index and path prefix for each id not excluded, and
        /// stops after the family id. E.g. path 10,20,30,40, family 20, excluded {30} yields only
        /// (1, [10,20]). The iterator is lazy, so the set is read during enumeration.
        /// </summary>
        public static IEnumerable<KeyValuePair<long, long[]>> GetMissingDocumentsFromExtractionPath(long familyId, long[] extractionPath, HashSet<long> excludedDocuments)
        {
            for (var i = extractionPath.Length - 2; i >= 0; i--)
            {
                var documentId = extractionPath[i];

                if (!excludedDocuments.Contains(documentId))
                {
                    var newExtractionPath = extractionPath.Take(i + 1).ToArray();
                    yield return new KeyValuePair<long, long[]>(i, newExtractionPath);
                }

                if (documentId == familyId)
                    break;
            }
        }

        /// <summary>
        /// key is used as an index into all three parallel arrays, which matches the keys from
        /// GetMissingDocumentsFromExtractionPath.
        /// </summary>
        public static void GetFamilyDataFromExtractionPath(long key, long[] extractionPath, string[] mimetypes, string[] sources, long[] newExtractionPath, out long documentId, out string mimetype, out string source, out byte[] extractionPathBytes, out string fileName, out long parentId)
        {
            documentId = extractionPath[key];
            mimetype = mimetypes[key];
            source = sources[key];
            extractionPathBytes = ExtractionPathConverter.FromLongArrayToBytes(newExtractionPath);
            fileName = GetFileName(source);
            // A one-id prefix gives 0 here, so the document becomes its own parent; e.g. prefix
            // 10,20 gives 10, and prefix 10 also gives 10. A real id of 0 is treated the same way.
            parentId = newExtractionPath.SkipLast(1).LastOrDefault();

            if (parentId == 0)
            {
                parentId = documentId;
            }
        }

        /// <summary>
        /// Returns the entry before the last; Last throws when the path has fewer than two ids.
        /// </summary>
        public static long GetActualParentId(byte[] extractionPathBytes)
        {
            return ExtractionPathConverter.FromBytesToLongArray(extractionPathBytes).SkipLast(1).Last();
        }

        /// <summary>
        /// Adds each id before the first occurrence of documentId to the caller's set, or every id
        /// if it is absent; the set accumulates across calls.
        /// </summary>
        public static void GetParentId(byte[] extractionPathData, long documentId, HashSet<long> result)
        {
            var parts = ExtractionPathConverter.FromBytesToLongArray(extractionPathData);

            foreach (var id in parts.TakeWhile(id => id != documentId))
            {
                result.Add(id);
            }
        }

        public static string AppendMimeTypeToExtractionPathMimeTypes(string extractionPathMimeTypes, string mimeTypeToAppend)
        {
            return String.Format("{0}{1}{2}", extractionPathMimeTypes, CollectorSettings.ExtractionPathSeparator, mimeTypeToAppend);
        }

        public static string AppendDocumentIdToExtractionPath(string extractionPath, long documentId)
        {
            // Parsing strips any existing terminator, and the rebuild pads every id and appends
            // exactly one, so repeated appends do not stack terminators.
            var path = ExtractionPathConverter.FromStringToLongArray(extractionPath);

            return ExtractionPathConverter.FromLongArrayToString(path.Concat(new[] { documentId }), true);
        }

        public static string[] SourcePathStringToArray(string sourcesString)
        {
            return sourcesString.Split(CollectorSettings.SourcePathSeparator);
        }

        public static string SourcePathArrayToString(IEnumerable<string> sources)
        {
            return sources.StringJoin(CollectorSettings.SourcePathSeparator);
        }
    }
}
