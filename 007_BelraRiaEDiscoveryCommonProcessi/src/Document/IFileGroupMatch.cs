using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
    /// <summary>
    /// Matches one file against the other available files to build its group. Files in one set must
    /// share a numeric suffix after the delimiter, so _1 files group only with other _1 files.
    /// </summary>
    internal interface IFileGroupMatch
    {
        /// <summary>
        /// Finds names of the required files using some mechanism comparing each <paramref name="file"/> with the <paramref name="availableFiles"/>, and update matching status
        /// 
        /// For example, in case of 'Lotus Notes' we have the following files
        /// tSysCasLog_1.txt
        /// tSysDocuments_1.txt
        /// tSysContents_1.txt
        /// tSysNatives_1.txt
        /// 
        /// And each set should have '_1' in the name, and <see cref="StringMatchType"/> needs to check with '<see cref="FileGroup.FileNameExtensionDelimiter"/>[0-9]+' condition
        /// 
        /// </summary>
        FileGroup GetFileGroup(string file, IDictionary<string, string> availableFiles);
    }
}
