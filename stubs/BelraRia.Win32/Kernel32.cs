// Stand-in for the platform's BelraRia.Win32 library, which wraps Windows' kernel32: only the calls and
// constants that BelraRia.LargePaths uses. Written from those callers, it does the work with System.IO. It
// takes the \\?\ and \\?\UNC\ forms (a backslash is kernel32's separator) and leaves the Win32 error code
// that kernel32 would in the thread's last error, where Marshal.GetLastWin32Error() reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace BelraRia.Win32
{
    public static class Kernel32
    {
        public const int ERROR_ALREADY_EXISTS = 183;
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
        public const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        public const uint FILE_END = 2;

        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private const int ERROR_ACCESS_DENIED = 5;
        private const int ERROR_INVALID_HANDLE = 6;
        private const int ERROR_NO_MORE_FILES = 18;
        private const int ERROR_GEN_FAILURE = 31;
        private const int ERROR_FILE_EXISTS = 80;
        private const int ERROR_DIR_NOT_EMPTY = 145;
        private const int ERROR_DIRECTORY = 267;
        private const uint FILE_READ_DATA = 0x1, FILE_WRITE_DATA = 0x2, FILE_APPEND_DATA = 0x4;
        private const uint GENERIC_ALL = 0x10000000, GENERIC_WRITE = 0x40000000, GENERIC_READ = 0x80000000;
        private const uint CREATE_ALWAYS = 2, OPEN_ALWAYS = 4;

        // The runtime's own setter of the value Marshal.GetLastWin32Error() returns (internal on the
        // .NET Framework and on Mono alike).
        private static readonly Action<int> SetLastError = (Action<int>)Delegate.CreateDelegate(typeof(Action<int>),
            typeof(Marshal).GetMethod("SetLastWin32Error", BindingFlags.NonPublic | BindingFlags.Static));

        // The path behind each handle CreateFile gave out, for SetFileTime.
        private static readonly ConditionalWeakTable<SafeFileHandle, string> HandlePaths = new ConditionalWeakTable<SafeFileHandle, string>();

        public struct WIN32_FIND_DATA
        {
            public uint dwFileAttributes;
            public FILETIME ftCreationTime;
            public FILETIME ftLastAccessTime;
            public FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public string cFileName;
        }

        public static bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes)
        {
            string path = LocalPath(lpPathName);
            return Run(() =>
            {
                if (File.Exists(path) || Directory.Exists(path)) return ERROR_ALREADY_EXISTS;
                if (!Directory.Exists(Path.GetDirectoryName(path))) return ERROR_PATH_NOT_FOUND;
                Directory.CreateDirectory(path);
                return 0;
            });
        }

        public static bool RemoveDirectory(string lpPathName)
        {
            string path = LocalPath(lpPathName);
            return Run(() =>
            {
                if (!Directory.Exists(path)) return File.Exists(path) ? ERROR_DIRECTORY : NotFound(path);
                // A directory link is removed itself, whatever its target holds.
                if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0) { File.Delete(path); return 0; }
                if (Directory.EnumerateFileSystemEntries(path).Any()) return ERROR_DIR_NOT_EMPTY;
                Directory.Delete(path);
                return 0;
            });
        }

        public static bool DeleteFile(string lpFileName)
        {
            string path = LocalPath(lpFileName);
            return Run(() =>
            {
                if (Directory.Exists(path)) return ERROR_ACCESS_DENIED;
                if (!File.Exists(path)) return NotFound(path);
                File.Delete(path);
                return 0;
            });
        }

        /// <summary>Moves a file or a directory; fails when the target exists.</summary>
        public static bool MoveFile(string lpExistingFileName, string lpNewFileName)
        {
            string source = LocalPath(lpExistingFileName), target = LocalPath(lpNewFileName);
            return Run(() =>
            {
                if (File.Exists(target) || Directory.Exists(target)) return ERROR_ALREADY_EXISTS;
                if (Directory.Exists(source)) Directory.Move(source, target);
                else File.Move(source, target);
                return 0;
            });
        }

        public static bool CopyFile(string lpExistingFileName, string lpNewFileName, bool bFailIfExists)
        {
            string source = LocalPath(lpExistingFileName), target = LocalPath(lpNewFileName);
            return Run(() =>
            {
                if (bFailIfExists && (File.Exists(target) || Directory.Exists(target))) return ERROR_FILE_EXISTS;
                File.Copy(source, target, !bFailIfExists);
                return 0;
            });
        }

        /// <summary>Returns the attributes, or -1 (INVALID_FILE_ATTRIBUTES) on failure.</summary>
        public static int GetFileAttributes(string lpFileName)
        {
            string path = LocalPath(lpFileName);
            int attributes = -1;
            Run(() =>
            {
                attributes = (int)File.GetAttributes(path);
                return 0;
            });
            return attributes;
        }

        public static bool SetFileAttributes(string lpFileName, uint dwFileAttributes)
        {
            string path = LocalPath(lpFileName);
            return Run(() =>
            {
                File.SetAttributes(path, (FileAttributes)dwFileAttributes);
                return 0;
            });
        }

        /// <summary>
        /// Opens a file (the dispositions CREATE_NEW..TRUNCATE_EXISTING have FileMode's values, the share
        /// flags FileShare's). The handle owns the file and closes it when disposed. A directory opens only
        /// with FILE_FLAG_BACKUP_SEMANTICS, as a handle that serves SetFileTime. On success the last error
        /// is 0, or ERROR_ALREADY_EXISTS when CREATE_ALWAYS or OPEN_ALWAYS found the file; on failure the
        /// handle is invalid.
        /// </summary>
        public static SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile)
        {
            string path = LocalPath(lpFileName);
            bool existed = File.Exists(path);
            SafeFileHandle handle = new SafeFileHandle(new IntPtr(-1), true);
            bool opened = Run(() =>
            {
                if (Directory.Exists(path))
                {
                    if ((dwFlagsAndAttributes & FILE_FLAG_BACKUP_SEMANTICS) == 0) return ERROR_ACCESS_DENIED;
                    handle = new SafeFileHandle(new IntPtr(-2), false);
                }
                else
                {
                    bool read = (dwDesiredAccess & (FILE_READ_DATA | GENERIC_READ | GENERIC_ALL)) != 0;
                    bool write = (dwDesiredAccess & (FILE_WRITE_DATA | FILE_APPEND_DATA | GENERIC_WRITE | GENERIC_ALL)) != 0;
                    FileStream stream = new FileStream(path, (FileMode)dwCreationDisposition,
                        write ? (read ? FileAccess.ReadWrite : FileAccess.Write) : FileAccess.Read, (FileShare)dwShareMode);
                    // The stream's own handle does not close the file (the stream does), so the file is
                    // handed to a handle that owns it, and the stream is kept from closing it.
                    GC.SuppressFinalize(stream);
                    // A handle with FILE_APPEND_DATA but no FILE_WRITE_DATA writes at the end of the file.
                    if (write && (dwDesiredAccess & (FILE_WRITE_DATA | GENERIC_WRITE | GENERIC_ALL)) == 0) stream.Seek(0, SeekOrigin.End);
                    handle = new SafeFileHandle(stream.SafeFileHandle.DangerousGetHandle(), true);
                }
                HandlePaths.Add(handle, path);
                return 0;
            });
            if (opened) SetLastError(existed && (dwCreationDisposition == CREATE_ALWAYS || dwCreationDisposition == OPEN_ALWAYS) ? ERROR_ALREADY_EXISTS : 0);
            return handle;
        }

        /// <summary>Moves the file pointer (FILE_BEGIN, FILE_CURRENT, FILE_END are SeekOrigin's values).</summary>
        public static uint SetFilePointer(SafeFileHandle hFile, int lDistanceToMove, IntPtr lpDistanceToMoveHigh, uint dwMoveMethod)
        {
            uint position = uint.MaxValue;
            Run(() =>
            {
                using (FileStream stream = new FileStream(new SafeFileHandle(hFile.DangerousGetHandle(), false), FileAccess.Read))
                {
                    position = (uint)stream.Seek(lDistanceToMove, (SeekOrigin)dwMoveMethod);
                }
                return 0;
            });
            return position;
        }

        /// <summary>Sets the times given; a null time stays as it is.</summary>
        public static unsafe bool SetFileTime(SafeFileHandle hFile, FILETIME* lpCreationTime, FILETIME* lpLastAccessTime, FILETIME* lpLastWriteTime)
        {
            string path;
            if (!HandlePaths.TryGetValue(hFile, out path))
            {
                SetLastError(ERROR_INVALID_HANDLE);
                return false;
            }
            DateTime? creation = ToDateTime(lpCreationTime), access = ToDateTime(lpLastAccessTime), write = ToDateTime(lpLastWriteTime);
            return Run(() =>
            {
                bool directory = Directory.Exists(path);
                if (creation.HasValue) { if (directory) Directory.SetCreationTimeUtc(path, creation.Value); else File.SetCreationTimeUtc(path, creation.Value); }
                if (access.HasValue) { if (directory) Directory.SetLastAccessTimeUtc(path, access.Value); else File.SetLastAccessTimeUtc(path, access.Value); }
                if (write.HasValue) { if (directory) Directory.SetLastWriteTimeUtc(path, write.Value); else File.SetLastWriteTimeUtc(path, write.Value); }
                return 0;
            });
        }

        /// <summary>
        /// Finds the entries matching the last part of the path (with * and ?), "." and ".." of a directory
        /// among them, or the entry itself when it has no wildcard. Returns -1 (INVALID_HANDLE_VALUE) when
        /// nothing matches (ERROR_FILE_NOT_FOUND) or the folder is missing (ERROR_PATH_NOT_FOUND).
        /// </summary>
        public static IntPtr FindFirstFile(string lpFileName, ref WIN32_FIND_DATA lpFindFileData)
        {
            string path = LocalPath(lpFileName);
            string directory = Path.GetDirectoryName(path), pattern = Path.GetFileName(path);
            IEnumerator<string> entries = null;
            bool found = Run(() =>
            {
                List<string> names = new List<string>();
                if (pattern.IndexOfAny(new[] { '*', '?' }) < 0)
                {
                    if (!File.Exists(path) && !Directory.Exists(path)) return NotFound(path);
                    names.Add(pattern);
                }
                else
                {
                    if (!Directory.Exists(directory)) return ERROR_PATH_NOT_FOUND;
                    Regex match = new Regex("^" + Regex.Escape(pattern == "*.*" ? "*" : pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.Singleline);
                    names.AddRange(new[] { ".", ".." }.Concat(Directory.EnumerateFileSystemEntries(directory).Select(Path.GetFileName)).Where(name => match.IsMatch(name)));
                }
                entries = names.Select(name => Path.Combine(directory, name)).GetEnumerator();
                return entries.MoveNext() ? 0 : ERROR_FILE_NOT_FOUND;
            });
            if (!found) return new IntPtr(-1);
            lpFindFileData = FindData(entries.Current);
            return GCHandle.ToIntPtr(GCHandle.Alloc(entries));
        }

        /// <summary>Gives the next entry, or false with ERROR_NO_MORE_FILES.</summary>
        public static bool FindNextFile(IntPtr hFindFile, ref WIN32_FIND_DATA lpFindFileData)
        {
            IEnumerator<string> entries = (IEnumerator<string>)GCHandle.FromIntPtr(hFindFile).Target;
            if (!entries.MoveNext())
            {
                SetLastError(ERROR_NO_MORE_FILES);
                return false;
            }
            lpFindFileData = FindData(entries.Current);
            return true;
        }

        public static bool FindClose(IntPtr hFindFile)
        {
            GCHandle.FromIntPtr(hFindFile).Free();
            return true;
        }

        /// <summary>Turns the \\?\ and \\?\UNC\ forms into ordinary paths, and backslashes into this system's separator.</summary>
        private static string LocalPath(string path)
        {
            if (path.StartsWith(@"\\?\UNC\")) path = @"\\" + path.Substring(8);
            else if (path.StartsWith(@"\\?\")) path = path.Substring(4);
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Runs a call that returns its Win32 error (0 for success) and leaves a failure's code as the last error.</summary>
        private static bool Run(Func<int> call)
        {
            int error;
            try
            {
                error = call();
            }
            catch (Exception e)
            {
                // System.IO's exceptions carry the Win32 code as an HRESULT of the form 0x8007xxxx.
                error = ((uint)e.HResult >> 16) == 0x8007 ? e.HResult & 0xFFFF : ERROR_GEN_FAILURE;
            }
            if (error != 0) SetLastError(error);
            return error == 0;
        }

        /// <summary>What kernel32 reports for a missing entry: its folder missing too is ERROR_PATH_NOT_FOUND.</summary>
        private static int NotFound(string path)
        {
            return Directory.Exists(Path.GetDirectoryName(path)) ? ERROR_FILE_NOT_FOUND : ERROR_PATH_NOT_FOUND;
        }

        private static WIN32_FIND_DATA FindData(string path)
        {
            FileSystemInfo info = Directory.Exists(path) ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            long size = info is FileInfo file ? file.Length : 0;
            return new WIN32_FIND_DATA
            {
                dwFileAttributes = (uint)info.Attributes,
                ftCreationTime = ToFileTime(info.CreationTimeUtc),
                ftLastAccessTime = ToFileTime(info.LastAccessTimeUtc),
                ftLastWriteTime = ToFileTime(info.LastWriteTimeUtc),
                nFileSizeHigh = (uint)(size >> 32),
                nFileSizeLow = (uint)size,
                cFileName = Path.GetFileName(path)
            };
        }

        private static FILETIME ToFileTime(DateTime time)
        {
            long fileTime = time.ToFileTimeUtc();
            return new FILETIME { dwLowDateTime = (int)fileTime, dwHighDateTime = (int)(fileTime >> 32) };
        }

        private static unsafe DateTime? ToDateTime(FILETIME* time)
        {
            if (time == null) return null;
            return DateTime.FromFileTimeUtc((long)time->dwHighDateTime << 32 | (uint)time->dwLowDateTime);
        }
    }
}
