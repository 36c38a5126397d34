using System;

namespace BelraRia.LargePaths
{
    /// <summary>
    /// Represents the base class for all FileSystemInfo implementations that support File IO over long paths (up to 32,767 characters).
    /// <para>For more information on how to set these paths please see the <see href="http://msdn.microsoft.com/en-us/library/aa365247.aspx">MSDN help on Naming Files, Paths, and Namespaces</see></para>
    /// </summary>
    public abstract class LargePathFileSystemInfo
    {
        /// <summary>
        /// Gets a value indicating whether a file or directory exists.
        /// </summary>
        public abstract bool Exists { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LargePathFileSystemInfo"/> class.
        /// </summary>
        /// <param name="path">
        /// A relative or absolute path for the file that the current <see cref="LargePathFileSystemInfo"/> instance represents.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="path"/> is empty or consists only of white spaces.
        /// </exception>
        public LargePathFileSystemInfo(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(Resources.PathIsNull);
            }
            // Whitespace-only paths are rejected here, before conversion, because ToLargePath
            // would otherwise prefix them into a non-empty but meaningless long path.
            if (path == string.Empty || string.IsNullOrEmpty(path.Trim()))
            {
                throw new ArgumentException(Resources.PathIsEmpty);
            }
            // FullPath is always stored in long form, so derived properties can rely on the prefix
            // and on trailing separators being trimmed.
            this.FullPath = LargePathConverter.ToLargePath(path);
        }

        /// <summary>
        /// Gets or sets the fully qualified path of the directory or file in a large path form.
        /// </summary>
        protected string FullPath { get; set; }

        /// <summary>
        /// Gets the normal fully qualified path of the directory or file.
        /// </summary>
        public virtual string FullName
        {
            get { return LargePathConverter.ToNormalPath(this.FullPath); }
        }

        /// <summary>
        /// Gets the large fully qualified path of the directory or file.
        /// </summary>
        public virtual string LargePathFullName
        {
            // Calling ToLargePath again on an already prefixed path returns it unchanged, so this
            // yields the stored value.
            get { return LargePathConverter.ToLargePath(this.FullPath); }
        }

        /// <summary>
        /// Gets the name of this instance.
        /// </summary>
        public string Name
        {
            get
            {
                // A drive root such as "\\?\C:\" keeps its trailing separator after trimming, so
                // searching for the last separator would return an empty name; the whole path is
                // returned instead.
                if (this.FullPath.EndsWith(@":\"))
                {
                    return this.FullPath;
                }
                else
                {
                    // When no separator is found, LastIndexOfAny returns -1, so adding one gives
                    // index 0 and the whole path is returned.
                    return this.FullPath.Substring(this.FullPath.LastIndexOfAny(new Char[] { '/', '\\' }) + 1);
                }
            }
        }
    }
}
