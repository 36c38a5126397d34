/*
 * Static helpers that carry out directory work by turning each path into large form with
 * LargePathConverter.ToLargePath and passing it to Kernel32 calls, throwing WinIOError exceptions
 * built from the last Win32 error. Listings come from FindFirstFile/FindNextFile loops whose
 * handles are closed in finally blocks. The recursive create, delete and search methods build on
 * these listings and on Exists. Attribute and timestamp reads are delegated to LargePathFile,
 * while timestamp writes open a directory handle through OpenHandle and call SetFileTime on it.
 * The local-time overloads only convert the value and forward to their UTC counterparts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using BelraRia.Win32;

namespace BelraRia.LargePaths
{
	public class LargePathDirectory
	{
		/// <summary>
		/// Win32 error returned when no entry matches the search.
		/// </summary>
		private const int ERROR_FILE_NOT_FOUND = 2;

		/// <summary>
		/// Generic write access right.
		/// </summary>
		private const uint GENERIC_WRITE = 0x40000000;

		/// <summary>
		/// Works like a make-all-parents call: trailing separators are trimmed, then the parent
		/// (everything before the last separator) is created first by recursion if Exists reports
		/// it missing. For "C:\a\b\" the path becomes "C:\a\b", "C:\a" is handled first, and then
		/// "C:\a\b" is created. A path with no separator at all is rejected with ArgumentException.
		/// </summary>
		public static LargePathDirectoryInfo CreateDirectory(string path)
		{
			// Directory must contain at least one back- or forward slash
			if (path.IndexOfAny(new char[] { '/', '\\' }) < 0) throw new ArgumentException();
			//Ignore trailing slashes
			while (path.LastIndexOfAny(new char[] { '/', '\\' }) == path.Length - 1) path = path.Substring(0, path.Length-1);
			//Create parent directories is they do not exist
			string parent = path.Substring(0, path.LastIndexOfAny(new char[] { '/', '\\' }));
			if (!Exists(parent)) CreateDirectory(parent);
			path = LargePathConverter.ToLargePath(path);
			if (!Kernel32.CreateDirectory(LargePathConverter.ToLargePath(path), IntPtr.Zero))
			{
				// Don't throw an exception if directory already exists
				int error = Marshal.GetLastWin32Error();
				// ERROR_ALREADY_EXISTS counts as success, so calling this on an existing
				// directory, or racing another creator, still returns an info object; any other
				// error throws.
				if (error != Kernel32.ERROR_ALREADY_EXISTS) throw WinIOError.GetException(error, path);
			}
			// The info object receives the path converted back to normal form.
			return new LargePathDirectoryInfo(LargePathConverter.ToNormalPath(path));
		}

		/// <summary>
		/// RemoveDirectory only removes an empty directory, so a directory with content needs the
		/// recursive overload.
		/// </summary>
		public static void Delete(string path)
		{
			path = LargePathConverter.ToLargePath(path);
			if (!Kernel32.RemoveDirectory(path)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
		}

		/// <summary>
		/// Depth first: subdirectories are emptied and removed, then files are deleted, and only
		/// then can the now-empty directory itself be removed. A junction or directory link inside
		/// is removed itself, not emptied, so its target outside the tree is left alone.
		/// </summary>
		public static void Delete(string path, bool recursive)
		{
			// With recursive false this is the plain single RemoveDirectory call.
			if (recursive)
			{
				foreach (string directory in GetDirectories(path)) Delete(directory, (GetAttributes(directory) & FileAttributes.ReparsePoint) == 0);
				foreach (string file in GetFiles(path)) LargePathFile.Delete(file);
			}
			Delete(path);
		}

		/// <summary>
		/// Searches "path\*" and reports true if the search opens; the handle is closed at once.
		/// Any failure, not only a missing path, yields false, and a path naming a file gives false
		/// because it cannot be listed as a folder.
		/// </summary>
		public static bool Exists(string path)
		{
			string extendedPath = LargePathConverter.ToLargePath(path) + "\\*";
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			// A handle of -1 is INVALID_HANDLE_VALUE, the search failure marker.
			if (hFind == new IntPtr(-1))
			{
				return false;
			}
			else
			{
				Kernel32.FindClose(hFind);
			}
			return true;
		}

		/// <summary>
		/// Gets a LargeDirectoryInfo object that represents the parent directory
		/// of this instance of DirectoryInfo. When Directoryname is a drive letter
		/// this method returns NULL.
		/// </summary>
		/// <returns>Parent directory or NULL</returns>
		public static LargePathDirectoryInfo GetParent(string path)
		{
			path = LargePathConverter.ToNormalPath(path);
			// For a root such as "C:\" or "/" there is no parent, so null is returned.
			if (path.EndsWith(@":\") || path == "/") return null; //Root-directory only
			string parent = path.Substring(0, path.LastIndexOfAny(new char[] { '/', '\\' }));
			// A share root such as "\\server\share" has no parent either: "\\server" is no folder.
			if (parent.StartsWith(@"\\") && parent.LastIndexOf('\\') == 1) return null;
			// "C:" alone is drive-relative, so the separator is put back to give the root "C:\" (or "/").
			if (parent.EndsWith(":") || parent.Length == 0) parent = parent + Path.DirectorySeparatorChar;
			return new LargePathDirectoryInfo(LargePathConverter.ToNormalPath(parent));
		}

		/// <summary>
		/// MoveFile is used for directories as well; errors are reported against the source path.
		/// </summary>
		public static void Move(string sourceDirName, string destDirName)
		{
			if (!Kernel32.MoveFile(LargePathConverter.ToLargePath(sourceDirName), LargePathConverter.ToLargePath(destDirName))) throw WinIOError.GetException(Marshal.GetLastWin32Error(), sourceDirName);
		}

		public static string[] GetDirectories(string path)
		{
			return GetDirectories(path, "*");
		}

		/// <summary>
		/// Returns the caller's path joined with each matching subdirectory name, not the large
		/// form used for the search. A search that matches nothing fails with ERROR_FILE_NOT_FOUND
		/// and yields an empty array; any other error throws.
		/// </summary>
		public static string[] GetDirectories(string path, string searchPattern)
		{
			string extendedPath = LargePathConverter.ToLargePath(Path.Combine(path, searchPattern));
			List<String> resultList = new List<string>();
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			if (hFind == new IntPtr(-1))
			{
				int error = Marshal.GetLastWin32Error();
				if (error == ERROR_FILE_NOT_FOUND)
				{
					return resultList.ToArray();
				}
				else
				{
					throw WinIOError.GetException(error, path);
				}
			}
			else
			{
				try
				{
					do
					{
						if ((findData.dwFileAttributes & Kernel32.FILE_ATTRIBUTE_DIRECTORY) != 0)
						{
							// The "." and ".." entries carry the directory attribute and are
							// skipped here.
							if ((!findData.cFileName.Equals(".")) && (!findData.cFileName.Equals("..")))
							{
								resultList.Add(Path.Combine(path, findData.cFileName));
							}
						}
					}
					while (Kernel32.FindNextFile(hFind, ref findData));
					return resultList.ToArray();
				}
				finally
				{
					// The find handle is closed even if building the result throws.
					Kernel32.FindClose(hFind);
				}
			}
		}

		/// <summary>
		/// The same as the two-argument overload, but with AllDirectories the search recurses into
		/// every subdirectory, matching or not, and the same pattern is applied at each level.
		/// </summary>
		public static string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
		{
			string extendedPath = LargePathConverter.ToLargePath(Path.Combine(path, searchPattern));
			List<String> resultList = new List<string>();
			if (searchOption == SearchOption.AllDirectories)
			{
				// Each subdirectory is listed with "*", so the recursion reaches non-matching
				// folders too; deeper results are added before this level's matches.
				foreach (string directory in GetDirectories(path)) resultList.AddRange(GetDirectories(directory, searchPattern, searchOption));
			}
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			if (hFind == new IntPtr(-1))
			{
				int error = Marshal.GetLastWin32Error();
				if (error == ERROR_FILE_NOT_FOUND)
				{
					return resultList.ToArray();
				}
				else
				{
					throw WinIOError.GetException(error, path);
				}
			}
			else
			{
				try
				{
					do
					{
						if ((findData.dwFileAttributes & Kernel32.FILE_ATTRIBUTE_DIRECTORY) != 0)
						{
							if ((!findData.cFileName.Equals(".")) && (!findData.cFileName.Equals("..")))
							{
								resultList.Add(Path.Combine(path, findData.cFileName));
							}
						}
					}
					while (Kernel32.FindNextFile(hFind, ref findData));
					return resultList.ToArray();
				}
				finally
				{
					Kernel32.FindClose(hFind);
				}
			}
		}

		public static string[] GetFiles(string path)
		{
			return GetFiles(path, "*");
		}

		public static string[] GetFiles(string path, string searchPattern)
		{
			string extendedPath = LargePathConverter.ToLargePath(Path.Combine(path, searchPattern));
			List<String> resultList = new List<string>();
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			if (hFind == new IntPtr(-1))
			{
				int error = Marshal.GetLastWin32Error();
				if (error == ERROR_FILE_NOT_FOUND)
				{
					return resultList.ToArray();
				}
				else
				{
					throw WinIOError.GetException(error, path);
				}
			}
			else
			{
				try
				{
					do
					{
						// Every entry without the directory attribute counts as a file, so "." and
						// ".." need no filtering here.
						if ((findData.dwFileAttributes & Kernel32.FILE_ATTRIBUTE_DIRECTORY) == 0)
						{
							resultList.Add(Path.Combine(path, findData.cFileName));
						}
					}
					while (Kernel32.FindNextFile(hFind, ref findData));
					return resultList.ToArray();
				}
				finally
				{
					Kernel32.FindClose(hFind);
				}
			}
		}

		public static string[] GetFileSystemEntries(string path)
		{
			return GetFileSystemEntries(path, "*");
		}

		/// <summary>
		/// Runs the file and directory searches separately with the same pattern and returns
		/// directories first, then files.
		/// </summary>
		public static string[] GetFileSystemEntries(string path, string searchPattern)
		{
			string[] fileList = GetFiles(path, searchPattern);
			string[] directoryList = GetDirectories(path, searchPattern);
			List<string> resultList = new List<string>();
			resultList.AddRange(directoryList);
			resultList.AddRange(fileList);
			return resultList.ToArray();
		}

		/// <summary>
		/// Directories share LargePathFile's attribute and timestamp code, which resolves the path
		/// the same way for both kinds of entry.
		/// </summary>
		public static FileAttributes GetAttributes(string path)
		{
			return LargePathFile.GetAttributes(path);
		}

		public static void SetAttributes(string path, FileAttributes attributes)
		{
			LargePathFile.SetAttributes(path, attributes);
		}

		public static DateTime GetCreationTime(string path)
		{
			return GetCreationTimeUtc(path).ToLocalTime();
		}

		public static DateTime GetCreationTimeUtc(string path)
		{
			return LargePathFile.GetCreationTimeUtc(path);
		}

		public static void SetCreationTime(string path, DateTime time)
		{
			// The value is converted to UTC first so SetFileTime always receives UTC ticks.
			SetCreationTimeUtc(path, time.ToUniversalTime());
		}

		public static void SetCreationTimeUtc(string path, DateTime time)
		{
			using (SafeFileHandle handle = OpenHandle(path))
			{
				unsafe
				{
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME creationTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					// The 64-bit tick count is split into two 32-bit halves: the int cast keeps
					// the low half and the shift gives the high half, so 0x100000002 yields low 2
					// and high 1.
					creationTime.dwLowDateTime = (int)fileTime;
					creationTime.dwHighDateTime = (int)(fileTime >> 32);
					// Passing null for the other two pointers leaves those timestamps unchanged.
					if (!Kernel32.SetFileTime(handle, &creationTime, null, null)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		public static DateTime GetLastAccessTime(string path)
		{
			return GetLastAccessTimeUtc(path).ToLocalTime();
		}

		public static DateTime GetLastAccessTimeUtc(string path)
		{
			return LargePathFile.GetLastAccessTimeUtc(path);
		}

		public static void SetLastAccessTime(string path, DateTime time)
		{
			SetLastAccessTimeUtc(path, time.ToUniversalTime());
		}

		public static void SetLastAccessTimeUtc(string path, DateTime time)
		{
			using (SafeFileHandle handle = OpenHandle(path))
			{
				unsafe
				{
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME lastAccessTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					lastAccessTime.dwLowDateTime = (int)fileTime;
					lastAccessTime.dwHighDateTime = (int)(fileTime >> 32);
					// Only the last-access slot is set.
					if (!Kernel32.SetFileTime(handle, null, &lastAccessTime, null)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		public static DateTime GetLastWriteTime(string path)
		{
			return GetLastWriteTimeUtc(path).ToLocalTime();
		}

		public static DateTime GetLastWriteTimeUtc(string path)
		{
			return LargePathFile.GetLastWriteTimeUtc(path);
		}

		public static void SetLastWriteTime(string path, DateTime time)
		{
			SetLastWriteTimeUtc(path, time.ToUniversalTime());
		}

		public static void SetLastWriteTimeUtc(string path, DateTime time)
		{
			using (SafeFileHandle handle = OpenHandle(path))
			{
				unsafe
				{
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					lastWriteTime.dwLowDateTime = (int)fileTime;
					lastWriteTime.dwHighDateTime = (int)(fileTime >> 32);
					if (!Kernel32.SetFileTime(handle, null, null, &lastWriteTime)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		/// <summary>
		/// FILE_FLAG_BACKUP_SEMANTICS is what lets CreateFile open a directory. FileMode.Open has
		/// the value of OPEN_EXISTING, so a missing path fails instead of creating anything.
		/// Failure throws a plain Win32Exception, and the caller owns and must dispose the returned
		/// handle.
		/// </summary>
		internal static SafeFileHandle OpenHandle(string path)
		{
			SafeFileHandle handle = Kernel32.CreateFile(LargePathConverter.ToLargePath(path), GENERIC_WRITE, (uint)FileShare.Write | (uint)FileShare.Delete, IntPtr.Zero, (uint)FileMode.Open, Kernel32.FILE_FLAG_BACKUP_SEMANTICS, IntPtr.Zero);
			if (handle.IsInvalid) throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
			return handle;
		}
	}
}
