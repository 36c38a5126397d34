/*
 * Carries the outcome of a path lookup: the two-path constructor marks the path as found, the
 * exception constructor records a failure with PathFound false, and Empty, a new instance on each
 * access, means not found with no paths and no error.
 */
using System;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
    public class PathResolveResult
    {
        public static PathResolveResult Empty => new PathResolveResult();

        public PathResolveResult(string originalPath, string substitutionPath)
        {
            PathFound = true;
            OriginalPath = originalPath;
            SubstitutionPath = substitutionPath;
        }

        public PathResolveResult(Exception error)
        {
            PathFound = false;
            Error = error;
        }

        private PathResolveResult()
        {
        }

        public string OriginalPath { get; }

        public string SubstitutionPath { get; }

        public bool PathFound { get; }

        public Exception Error { get; }
    }
}
