using System.Collections.Generic;
using JetBrains.Annotations;

namespace BelraRia.EDiscovery.Common.Processing.Document
{
    /// <summary>
    /// Every input file comes back in the result, including files that match no group, which are
    /// flagged as unsupported. Callers can therefore check support per file without comparing
    /// lists. Neither the argument nor the result may be null.
    /// </summary>
    public interface IDocumentExtractor
    {
        /// <summary>
        /// Groups given file names into <see cref="FileGroup"/> collection based on their file names.
        ///  
        /// Example: we have two structured groups of supported files:
        /// 
        /// 1) Core + Indexes
        /// tSysCaseLog*.txt
        /// tSysDocuments*.txt
        /// tSysContents*.txt
        /// tSysNatives*.txt
        /// 
        /// 2) Audit trail
        /// audit.txt
        /// userdefined.txt
        /// 
        /// Input:
        /// tSysCaseLog.txt
        /// tSysDocuments.txt
        /// audit.txt
        /// userdefined.txt
        /// test00.txt
        /// 
        /// Output:
        ///       file   |  supported
        ///  --------------------------
        ///  tSysCaseLog |    true
        ///  tSysDocuments|   true
        ///  audit       |    true
        ///  userdefined |    true
        ///  test00      |    false
        /// </summary>
        /// <param name="files"></param>
        /// <returns>
        /// List of all provided <paramref name="files"/> with supported flags set to true if they are matching one of the available <see cref="FileGroup"/> and false otherwise
        /// </returns>
        [NotNull]
        IEnumerable<FileGroup> GroupFiles([NotNull] IEnumerable<string> files);
    }
}
