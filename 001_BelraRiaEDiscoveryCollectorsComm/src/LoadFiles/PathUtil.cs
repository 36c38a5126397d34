/*
 * Maps file paths named in a load file to where the files really are. RebaseFile swaps an export
 * prefix for a substitution root by text alone, while ResolveSubstitutionPaths searches the disk
 * from the data file's directory up to the root, trying longer tails of the probe path until one
 * exists.
 */
using System;
using System.IO;
using System.Linq;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
    public static class PathUtil
    {
        private static readonly string PathSeparator = new string(Path.DirectorySeparatorChar, 1);

        /// <summary>
        /// Longest probe tail, in segments, tried in each directory.
        /// </summary>
        private const int MaxLookupDepth = 6;

        /// <summary>
        /// Replace a file path starting with a given path string with an other path string
        /// </summary>
        public static string RebaseFile(string filePath, string exportPath, string uncPathSubstitution)
        {
            // The search ignores case and matches anywhere in filePath, and only the first hit is
            // replaced: "D:\Export\IMG\1.tif" with export "d:\export" and substitution
            // "\\srv\share" gives "\\srv\share\IMG\1.tif".
            int index =
                filePath.IndexOf(exportPath, StringComparison.InvariantCultureIgnoreCase);
            // IndexOf finds an empty string at 0, hence the extra check. Without a match the root
            // is dropped: "E:\Other\1.tif" becomes "\\srv\share\Other\1.tif".
            if (index == -1 || exportPath == string.Empty)
            {
                return Path.Combine(uncPathSubstitution, GetPathWithoutRoot(filePath));
            }
            filePath = filePath.Substring(0, index) + uncPathSubstitution +
                       filePath.Substring(index + exportPath.Length);
            return filePath;
        }

        public static PathResolveResult ResolveSubstitutionPaths(string dataFileDir, string probeFileName)
        {
            try
            {
                return FindFileInAllDirectories(dataFileDir, probeFileName);
            }
            catch (Exception e)
            {
                // Failures become PathFound false with Error set, which callers can tell apart
                // from Empty, whose Error is null.
                return new PathResolveResult(e);

            }
        }

        private static string GetPathWithoutRoot(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return path;
            if (!Path.IsPathRooted(path)) return path;
            var rootPart = Path.GetPathRoot(path);
            return path.Substring(rootPart.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        private static PathResolveResult FindFileInAllDirectories(string dataFileDir, string probeFileName)
        {
            if (string.IsNullOrEmpty(probeFileName))
            {
                return PathResolveResult.Empty;
            }

            var pathDataFile = new DirectoryInfo(dataFileDir);
            // Empty entries are removed, so a UNC prefix loses its separators; they are put back
            // below.
            var probeFileParts = probeFileName.Split(
                new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar },
                StringSplitOptions.RemoveEmptyEntries);



            var levelsUp = 0;
            // Walks from dataFileDir up to the drive root; levelsUp counts how many levels
            // have been climbed.
            while (pathDataFile != null)
            {
                // Shortest tail first: for "X:\exp\IMG\001\a.tif" it tries "a.tif", then
                // "001\a.tif", and so on, up to six segments or the whole path.
                for (var partLength = probeFileParts.Length - 1;
                    partLength >= 0 && partLength >= probeFileParts.Length - MaxLookupDepth;
                    partLength--)
                {
                    string tifFileSubPath =
                        string.Join(PathSeparator,
                            probeFileParts.Skip(partLength));

                    string tifFilePath = FindFile(pathDataFile, tifFileSubPath);

                    if (tifFilePath != null)
                    {
                        string originalPath =
                            string.Join(PathSeparator,
                                probeFileParts.Take(partLength + levelsUp));



                        // A one-character root puts back the probe's first character, and a UNC
                        // probe regains its leading double backslash.
                        if (Path.IsPathRooted(probeFileName))
                        {
                            if (Path.GetPathRoot(probeFileName).Length == 1)
                            {
                                originalPath = probeFileName[0] + originalPath;
                            }
                            else
                            {
                                if (probeFileName.StartsWith(@"\\"))
                                {
                                    originalPath = @"\\" + originalPath;
                                }
                            }
                        }

                        // The substitution is the searched directory plus at most levelsUp
                        // segments from the start of the matched tail.
                        string path = Path.Combine(probeFileParts.Skip(partLength).Take(levelsUp).ToArray());

                        string filePath = Path.Combine(pathDataFile.FullName, path);

                        return new PathResolveResult(originalPath, filePath);
                    }
                }

                levelsUp++;
                pathDataFile = pathDataFile.Parent;

            }

            return PathResolveResult.Empty;
        }

        private static string FindFile(DirectoryInfo dir, string tifFileSubPath)
        {
            if (dir != null)
            {
                // Plain concatenation, so the sub-path must be relative; null means no file there.
                string filePath = dir.FullName + PathSeparator + tifFileSubPath;
                if (File.Exists(filePath))
                {
                    return filePath;
                }
            }

            return null;
        }

    }
}
