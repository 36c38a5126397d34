using System;
using System.IO;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
    /// <summary>
    /// Mainly used when output is to record volumes, most files just have to be written on a unique file location.
    /// The folders we create are split in 256 folders with a maximum of <see cref="MaxFilesInOneFolder"/> files in each folder,
    /// this to prevent NTFS performance issues with many files in one directory.
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// Guards replacement of lastFolderName so that concurrent callers crossing the limit
        /// create only one new folder.
        /// </summary>
        private readonly object createFolderLock = new object();
        /// <summary>
        /// Counts paths handed out for lastFolderName; it is updated with Interlocked because
        /// callers may run on several threads.
        /// </summary>
        private int filesInOneFolder;
        private string lastFolderName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="destinationDirectory">The directory where the folders are created in (should be the root of the record volume)</param>
        /// <param name="maxFilesInOneFolder">Optional parameter to indicate how many files should be in one folder, <see cref="MaxFilesInOneFolder"/></param>
        public FileHelper(string destinationDirectory, int maxFilesInOneFolder = 400)
        {
            MaxFilesInOneFolder = maxFilesInOneFolder;
            DestinationDirectory = destinationDirectory;
        }

        /// <summary>
        /// The maximum amount of  files in a single folder.
        /// </summary>
        public int MaxFilesInOneFolder { get; set; }

        /// <summary>
        /// The directory in which the unique folder will be created. Keep in mind that below this folder will be created another 2 levels with both two characters. (guid in hexadecimal)
        /// </summary>
        public string DestinationDirectory { get; set; }

        /// <summary>
        /// <see cref="DestinationDirectory"/> with one trailing separator, so a folder of a sibling whose
        /// name starts the same ("volume-moved" for "volume") does not count as inside it.
        /// </summary>
        private string DestinationDirectoryPrefix
        {
            get { return DestinationDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// Will create a unique string combination of a directory structure which represents the destination directory and a file name with lower case guid plus extension
        /// as the filename. The file will not be created by this method.
        /// </summary>
        /// <param name="extension">File extension to add to the end of the file.</param>
        /// <returns>A string combining <see cref="DestinationDirectory"/>, a unique directory and a unique filename</returns>
        public string GetUniqueFilePathWithExtenstion(string extension)
        {
            Interlocked.Increment(ref filesInOneFolder);
            // A new folder is needed when the current one is full, none exists yet, or
            // DestinationDirectory was changed after the last folder was created.
            if (filesInOneFolder > MaxFilesInOneFolder || string.IsNullOrEmpty(lastFolderName) || !lastFolderName.StartsWith(DestinationDirectoryPrefix))
            {
                lock (createFolderLock)
                {
                    // Checked again inside the lock because another thread may already have
                    // switched folders while this one waited.
                    if (filesInOneFolder > MaxFilesInOneFolder || string.IsNullOrEmpty(lastFolderName) || !lastFolderName.StartsWith(DestinationDirectoryPrefix))
                    {
                        lastFolderName = CreateUniqueFolder();
                        // Reset after the folder switch to one, the current file, which goes into the
                        // new folder; increments from other threads between these two lines can be
                        // lost, so the limit is approximate.
                        Interlocked.Exchange(ref filesInOneFolder, 1);
                    }
                }
            }

            // Only the path is built here; neither the file nor any extra subfolder is created.
            return CombinePath(lastFolderName, GetUniqueFileName(extension));
        }

        /// <summary>
        /// Will create an unique string combination of a directory structure which represents the destination directory and filename. 
        /// But it willl also create the unique directory structure.
        /// </summary>
        /// <param name="fileName">The filename to add to the path.</param>
        /// <returns>A string with the path to a file with the given fileName</returns>
        public string GetUniqueFilePath(string fileName)
        {
            Interlocked.Increment(ref filesInOneFolder);
            if (filesInOneFolder > MaxFilesInOneFolder || string.IsNullOrEmpty(lastFolderName) || !lastFolderName.StartsWith(DestinationDirectoryPrefix))
            {
                lock (createFolderLock)
                {
                    if (filesInOneFolder > MaxFilesInOneFolder || string.IsNullOrEmpty(lastFolderName) || !lastFolderName.StartsWith(DestinationDirectoryPrefix))
                    {
                        lastFolderName = CreateUniqueFolder();
                        Interlocked.Exchange(ref filesInOneFolder, 1);
                    }
                }
            }

            #region structured output

            // Create a unique folder inside the 256 structured output folders (each containing 256 subfolders)
            string uniqueFolder = Path.Combine(lastFolderName, Guid.NewGuid().ToString("N").ToLower());
            // Each file gets its own guid subfolder, so the original file name can be kept without
            // clashing with other files of the same name.
            LargePathDirectory.CreateDirectory(uniqueFolder);

            #endregion

            return CombinePath(uniqueFolder, EnvironmentHelper.GetValidFileName(fileName));
        }

        /// <summary>  
        /// Returns a unqiue guid filename with a given extension
        /// </summary>
        /// <param name="extension">File extension to add to the end of the file.</param>
        public string GetUniqueFileName(string extension)
        {
            // Lower-case 32-digit hex guid without dashes, e.g. "3f2a...9c" + ".tif".
            return EnvironmentHelper.GetValidFileName(Guid.NewGuid().ToString("N").ToLower() + extension);
        }

        /// <summary>
        /// Returns an unique directory
        /// </summary>
        /// <returns>A string representing an unique directory</returns>
        public string GetUniqueDirectory()
        {
            // Reuses GetUniqueFilePath only for its side effect of creating a guid folder; the
            // throwaway .txt name is never written and only its directory is returned.
            return new LargePathFileInfo(GetUniqueFilePath(Guid.NewGuid().ToString() + ".txt")).Directory.FullName;
        }

        /// <summary>
        /// Creates a unique folder name within the folders created in the <see cref="DestinationDirectory"/>
        /// </summary>
        private string CreateUniqueFolder()
        {
            // Upper-case hex guid; its first two characters and next two characters form the two
            // levels below DestinationDirectory, giving 256 x 256 buckets.
            string uniqueFolderName = Guid.NewGuid().ToString("N").ToUpper();
            string uniqueFolderFullPath = Path.Combine(this.DestinationDirectory, uniqueFolderName.Substring(0, 2).ToUpper(),
                                                        uniqueFolderName.Substring(2, 2), uniqueFolderName.ToUpper());
            // A taken folder is replaced by one built from a new guid.
            while (Directory.Exists(uniqueFolderFullPath))
            {
                uniqueFolderName = Guid.NewGuid().ToString("N").ToUpper();
                uniqueFolderFullPath = Path.Combine(this.DestinationDirectory, uniqueFolderName.Substring(0, 2).ToUpper(),
                                                     uniqueFolderName.Substring(2, 2), uniqueFolderName.ToUpper());
            }
            // LargePathDirectory is used so paths beyond the classic Windows length limit can
            // still be created.
            LargePathDirectory.CreateDirectory(uniqueFolderFullPath);

            return uniqueFolderFullPath;
        }

        /// <summary>
        /// Make a combination of a folder path and a filename.
        /// </summary>
        /// <param name="basePath">Base path to return</param>
        /// <param name="fileName">The file name to append</param>
        public string CombinePath(string basePath, string fileName)
        {
            return Path.Combine(basePath, EnvironmentHelper.GetValidFileName(fileName));
        }
    }
}
