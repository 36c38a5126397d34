using System.IO;

namespace BelraRia.LargePaths
{
    /// <summary>
    /// Provides methods to handle long path format files.
    /// </summary>
    internal static class LargePathConverter
    {
        private const string LongPathPrefix = @"\\?\";
        private const string UncLongPathPrefix = @"\\?\UNC\";
        private const string UncPathPrefix = @"\\";

        /// <summary>
        /// Removes all trailing directory separators from the path, unless the path ends with a drive root.
        /// </summary>
        /// <param name="path">The string to remove from.</param>
        private static string TrimEnd(string path)
        {
            // The loop stops at a drive root so that "C:\\\" trims to "C:\" rather than "C:",
            // which would mean the current directory on that drive, and at the root "/", alone or prefixed.
            while ((path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                && !path.EndsWith(@":\") && path != "/" && path != LongPathPrefix + "/")
            {
                path = path.Substring(0, path.Length - 1);
            }
            return path;
        }

        /// <summary>
        /// Converts a normal path that length is less than 260 characters to a long path format with the <code>\\?\</code> or <code>\\?\UNC\</code> prefix.
        /// </summary>
        /// <param name="path">Path to the file or directory in the normal form.</param>
        public static string ToLargePath(string path)
        {
            // Forward slashes are normalised first so that the prefix and root checks, which only
            // match backslashes, also see paths written with '/'.
            path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path = TrimEnd(path);
            // Already prefixed input is returned unchanged, which makes conversion safe to apply
            // repeatedly.
            if (path.StartsWith(LongPathPrefix) || path.StartsWith(UncLongPathPrefix))
            {
                return path;
            }
            // The UNC test must come after the long-prefix test, since "\\?\" also starts with
            // "\\". For example, "\\server\share" becomes "\\?\UNC\server\share".
            if (path.StartsWith(UncPathPrefix))
            {
                return UncLongPathPrefix + path.Substring(UncPathPrefix.Length, path.Length - UncPathPrefix.Length);
            }
            // The prefix only takes a full path, so a relative one is made full first.
            if (!Path.IsPathRooted(path))
            {
                path = Path.GetFullPath(path);
            }
            return LongPathPrefix + path;
        }

        /// <summary>
        /// Converts a long path with <code>\\?\</code> or <code>\\?\UNC\</code> prefix to a normal path without the prefix.
        /// </summary>
        /// <param name="path">Path to the file or directory in the long path form.</param>
        public static string ToNormalPath(string path)
        {
            path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path = TrimEnd(path);
            // The UNC long prefix is checked before the plain long prefix because "\\?\UNC\" also
            // starts with "\\?\"; reversing the order would yield "UNC\server\share".
            if (path.StartsWith(UncLongPathPrefix))
            {
                return UncPathPrefix + path.Substring(UncLongPathPrefix.Length, path.Length - UncLongPathPrefix.Length);
            }
            if (path.StartsWith(LongPathPrefix))
            {
                return path.Substring(LongPathPrefix.Length);
            }
            return path;
        }
    }
}
