using System;
using System.IO;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// File name helpers for processor output.
    /// </summary>
    public static class ProcessorHelper
    {
        /// <summary>
        /// Utility to give back the filename only that will create a unique value 
        /// </summary>
        /// <param name="originalFileName">The original filename bearing the extension that needs to be preserved</param>
        /// <returns>a unique combination of the filename</returns>
        public static string CreateUniqueFilenameWithoutFolder(string originalFileName)
        {
            // A 32-character hex GUID keeps names unique; only the extension of the original name
            // survives, and a name without one gives a bare GUID.
            return EnvironmentHelper.GetValidFileName(Guid.NewGuid().ToString("N") + Path.GetExtension(originalFileName));
        }
    }
}
