/*
 * Provides file and folder operations on large paths: copying a file and checking the copy
 * afterwards, resetting attributes, creating folders and hard or symbolic links through kernel32,
 * and deleting files or whole trees. Copying and link creation both create the target's parent
 * folder first. When their checks fail, the failure is logged and thrown as CommonCoreException or
 * InvalidOperationException. Both deletion methods go through DeleteFileCore, which clears
 * read-only before deleting; DeleteFolderRecursively walks the tree with the lazy
 * GetFilePathsInFolderRecursively, whose root is validated by AssertReadability. The only instance
 * state is the delay used by the copy checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using log4net;

using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Common.Processing
{
    public class FileSystemService : IFileSystemService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileSystemService));
        /// <summary>
        /// Milliseconds CopyFileAndVerify waits before its single recheck of a missing or
        /// differently sized copy; the parameterless constructor passes 0, so Thread.Sleep(0) only
        /// gives up the rest of the time slice before that recheck.
        /// </summary>
        private readonly int waitForWorkingAroundFileCopyVerificationErrorsMs;

        public FileSystemService()
          : this(0)
        {
        }

        public FileSystemService(int waitForWorkingAroundFileCopyVerificationErrorsMs)
        {
            this.waitForWorkingAroundFileCopyVerificationErrorsMs = waitForWorkingAroundFileCopyVerificationErrorsMs;
        }

        /// <summary>
        /// SetLastError = true lets Marshal.GetLastWin32Error report why the call returned false;
        /// no security attributes are passed, as IntPtr.Zero.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateHardLink(string lpFileName, string lpExistingFileName, IntPtr lpSecurityAttributes);

        /// <summary>
        /// The Win32 function returns a one-byte BOOLEAN, hence the I1 marshalling of the result;
        /// dwFlags 0 asks for a link to a file, not to a directory.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool CreateSymbolicLink(string lpSymlinkFileName, string lpTargetFileName, int dwFlags);

        #region Creation
        /// <summary>
        /// Copies originalFileName over any existing targetFileName, then checks that the copy
        /// exists and has the source's length, allowing one delayed recheck for each. Example: a
        /// 1000-byte source whose copy reads 998 bytes triggers a wait and a fresh read of the
        /// source length, and throws only if that fresh length still differs from 998.
        /// </summary>
        public void CopyFileAndVerify(string originalFileName, string targetFileName)
        {
            if (!LargePathFile.Exists(originalFileName))
            {
                Logger.Error($"Original file {originalFileName} does not exist");
                throw new CommonCoreException($"Original file {originalFileName} does not exist");
            }

            var originalFile = new LargePathFileInfo(originalFileName);
            var targetFile = new LargePathFileInfo(targetFileName);

            try
            {
                // Creates the whole target folder chain; a failure is logged and wrapped so
                // callers see CommonCoreException naming the folder.
                LargePathDirectory.CreateDirectory(targetFile.DirectoryName);
            }
            catch (Exception exception)
            {
                Logger.Error($"Error while creating folder {targetFile.DirectoryName}", exception);
                throw new CommonCoreException($"Error while creating folder {targetFile.DirectoryName}", exception);
            }

            // The copy is not attempted unless the folder is actually present after the create
            // call.
            if (!LargePathDirectory.Exists(targetFile.DirectoryName))
            {
                Logger.Error($"Error while creating folder {targetFile.DirectoryName}");
               
                throw new CommonCoreException($"Error while creating folder {targetFile.DirectoryName}");
            }

            // Overwrite is true, so an existing target is replaced instead of failing the copy.
            LargePathFile.Copy(originalFileName, targetFileName, true);

            var copiedFile = new LargePathFileInfo(targetFileName);
            // A missing copy gets one recheck after the configured delay before the copy counts as
            // failed.
            if (!copiedFile.Exists)
            {
                Thread.Sleep(waitForWorkingAroundFileCopyVerificationErrorsMs);
                copiedFile = new LargePathFileInfo(targetFileName);
                if (!copiedFile.Exists)
                {
                    Logger.Error(string.Format("Copying {0} to tempfolder/sharedlocation failed, {1} does not exist", originalFileName, targetFileName));
                    throw new CommonCoreException(string.Format("Copying {0} to temp folder failed, {1} does not exist", originalFileName, targetFileName));
                }
            }


            if (originalFile.Length != copiedFile.Length)
            {
                Thread.Sleep(waitForWorkingAroundFileCopyVerificationErrorsMs);
                // The second length check re-reads the source through a new LargePathFileInfo, so
                // a long path works too. The message logs both source lengths as "Original={2}|{4}".
                var fi = new LargePathFileInfo(originalFileName);
                if (fi.Length != copiedFile.Length)
                {
                    Logger.Error(string.Format("Copying {0} to temp folder failed, {1} has different length (Original={2}|{4}, Copied={3})", originalFileName, targetFileName, originalFile.Length, copiedFile.Length, fi.Length));
                    throw new CommonCoreException(string.Format("Copying {0} to temp folder failed, {1} has different length (Original={2}|{4}, Copied={3})", originalFileName, targetFileName, originalFile.Length, copiedFile.Length, fi.Length));
                }
            }

            // Cleared so the copy can later be overwritten or deleted even if it took over the
            // source's read-only flag.
            copiedFile.IsReadOnly = false;
        }

        #endregion
        #region Attributes

        public FileAttributes GetFileAttributes(string fileName)
        {
            return File.GetAttributes(fileName);
        }

        /// <summary>
        /// Strips read-only, tries to decrypt and decompress, then sets Normal. Returns the
        /// original attributes. Security and access exceptions propagate; any other
        /// failure is only logged as a warning.
        /// </summary>
        public FileAttributes RemoveFileAttributes(string fileName)
        {
            // Snapshot taken before any change; the decrypt and decompress decisions use it, and
            // it is what the caller gets back, so the attributes can be reapplied later.
            var attributes = File.GetAttributes(fileName);
            
            try
            {
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(fileName, attributes & ~FileAttributes.ReadOnly);
                }
            }
            catch (System.Security.SecurityException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Warn("Couldn't remove ReadOnly from a file " + fileName, ex);
            }

            // Decided from the snapshot, not from the attributes after read-only was cleared.
            if ((attributes & FileAttributes.Encrypted) == FileAttributes.Encrypted)
            {
                FileAttributesHelper.TryDecrypt(fileName);
            }

            if ((attributes & FileAttributes.Compressed) == FileAttributes.Compressed)
            {
                FileAttributesHelper.TryDecompress(fileName);
            }

            try
            {
                // Normal replaces every remaining attribute, such as Hidden or System, not only
                // the ones handled above.
                File.SetAttributes(fileName, FileAttributes.Normal);
            }
            catch (System.Security.SecurityException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Warn("Couldn't remove attributes from a file " + fileName, ex);
            }

            return attributes;
        }

        #endregion
        #region Folder operations
        /// <summary>
        /// Logs and throws CommonCoreException when the folder is absent after the create call, so
        /// callers can rely on the path existing afterwards.
        /// </summary>
        public void CreateFolder(string path)
        {
            LargePathDirectory.CreateDirectory(path);
            if (!LargePathDirectory.Exists(path))
            {
                Logger.Error($"Creation folder '{path}' failed");
                throw new CommonCoreException($"Creation folder '{path}' failed");
            }
        }

        /// <summary>
        /// Characters rejected by AssertReadability; read once for the class.
        /// </summary>
        private static readonly char[] Invalids = Path.GetInvalidPathChars();

        /// <summary>
        /// Create a hardlink between two files
        /// </summary>
        /// <param name="newName">The fullpath/ new filename for the new link</param>
        /// <param name="existingName">The fullpath of the existing file, This is the file that is being linked to</param>
        public void CreateHardLink(string newName, string existingName)
        {
            // The parent folder of the new link is created first; CreateFolder throws
            // CommonCoreException if that fails, before the link call is made.
            CreateFolder(new LargePathFileInfo(newName).DirectoryName);
            // try to create a hardlink for the file.
            if (!CreateHardLink(newName, existingName, IntPtr.Zero))
            {
                // fail? try to get the corrosponding errorcode
                var lastError = Marshal.GetLastWin32Error();
                // The Win32 error code goes into the logged and thrown message; causes include a
                // newName that already exists or paths on different volumes.
                var msg = $"Can not create HLINK. Win32 error code '{lastError}'";
                Logger.Error(msg);
                throw new InvalidOperationException(msg);
            }

        }
        /// <summary>
        /// Create a softlink between two files
        /// </summary>
        /// <param name="newName">The fullpath/ new filename for the new link</param>
        /// <param name="existingName">The fullpath of the existing file, This is the file that is being linked to</param>
        public void CreateSymbolicLink(string newName, string existingName)
        {
            // Same order as CreateHardLink: the parent folder first, then the link; a failure logs
            // and throws with the Win32 code.
            CreateFolder(new LargePathFileInfo(newName).DirectoryName);
            if (!CreateSymbolicLink(newName, existingName, 0))
            {
                var lastError = Marshal.GetLastWin32Error();
                var msg = $"Can not create SLink. Win32 error code '{lastError}'";
                Logger.Error(msg);
                throw new InvalidOperationException(msg);
            }

        }
        #endregion
        #region Deletion

        /// <summary>
        /// Deletes one file, turning UnauthorizedAccessException, IOException and
        /// LargePathException into warnings; other exception types still propagate.
        /// </summary>
        public void DeleteFileSilently(string fileName)
        {
            try
            {
                DeleteFileCore(fileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.WarnFormat("Can't delete file {0} because of {1}", fileName, ex.Message);
            }
            catch (IOException ex)
            {
                Logger.WarnFormat("Can't delete file {0} because of {1}", fileName, ex.Message);
            }
            catch (LargePathException ex)
            {
                Logger.WarnFormat("Can't delete file {0} because of {1}", fileName, ex.Message);
            }
        }

        /// <summary>
        /// Does nothing when the folder is missing. Files are deleted one by one first, so each
        /// gets read-only cleared and a failure only logs a warning. The final recursive delete
        /// then removes the folders and can still throw if anything is left.
        /// </summary>
        public void DeleteFolderRecursively(string folderName)
        {
            if (LargePathDirectory.Exists(folderName))
            {
                var filePaths = GetFilePathsInFolderRecursively(folderName);
                foreach (var filePath in filePaths)
                {
                    try
                    {
                        DeleteFileCore(filePath);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warn("Couldn't delete file " + filePath, ex);
                    }
                }
                LargePathDirectory.Delete(folderName, true);
            }
        }

        /// <summary>
        /// Lazy iterator: AssertReadability and every listing run only when enumeration starts, so
        /// a bad folderName throws on the first MoveNext, not at the call. The walk is depth-first
        /// with a stack, and a folder's files come before those of its subfolders. Subfolders
        /// listed later are visited first: a root with A and B yields the root's files, then B's
        /// tree, then A's.
        /// </summary>
        public IEnumerable<string> GetFilePathsInFolderRecursively(string folderName)
        {
            AssertReadability(folderName);

            var foldersStack = new Stack<string>();
            foldersStack.Push(folderName);

            while (foldersStack.Count > 0)
            {
                var currFolder = foldersStack.Pop();

                foreach (var file in LargePathDirectory.GetFiles(currFolder))
                {
                    yield return file;
                }
                foreach (var folder in LargePathDirectory.GetDirectories(currFolder))
                {
                    try
                    {
                        // Probe listing: an unreadable subfolder is dropped here instead of
                        // failing the whole enumeration later. A junction or directory link is not
                        // followed, so files outside the folder are not listed (nor deleted).
                        LargePathDirectory.GetFiles(folder);
                        if ((LargePathDirectory.GetAttributes(folder) & FileAttributes.ReparsePoint) == 0) foldersStack.Push(folder);
                    }
                    catch { }
                }
            }
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Checks run in this order: blank name, invalid path characters, existence, then an actual
        /// listing. A listing failure is wrapped with its cause, so an access problem surfaces as
        /// CommonCoreException.
        /// </summary>
        private void AssertReadability(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
            {
                throw new CommonCoreException("Folder name is null or empty or consists only of white-space");
            }

            foreach (var invalidChar in Invalids)
            {
                if (folderName.Contains(invalidChar))
                {
                    throw new CommonCoreException($"Folder name '{folderName}' contains invalid char '{invalidChar}' ");
                }
            }

            if (!LargePathDirectory.Exists(folderName))
            {
                throw new CommonCoreException($"Folder {folderName} does not exist");
            }

            try
            {
                LargePathDirectory.GetFileSystemEntries(folderName);
            }
            catch (Exception e)
            {
                throw new CommonCoreException($"Can't access contents folder '{folderName}'", e);
            }
        }

        /// <summary>
        /// Clearing read-only is best effort and any failure there is ignored; a failure of Delete
        /// itself propagates, and each caller decides whether to warn or throw.
        /// </summary>
        private static void DeleteFileCore(string fileName)
        {
            var file = new LargePathFileInfo(fileName);
            try
            {
                file.IsReadOnly = false;
            }
            catch { }
            file.Delete();
        }
        #endregion
    }
}
