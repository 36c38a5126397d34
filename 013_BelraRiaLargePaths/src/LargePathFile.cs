using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using BelraRia.Win32;

namespace BelraRia.LargePaths
{
	/// <summary>
	/// Large path wrapper class.
	/// </summary>
	public static class LargePathFile
	{
		/// <summary>
		/// Access right to edit the attributes.
		/// </summary>
		private const int FILE_WRITE_ATTRIBUTES = 0x100;

		/// <summary>
		/// Access right to append data to a file.
		/// </summary>
		private const uint FILE_APPEND_DATA = 0x4;

		/// <summary>
		/// Determines if a file does exists using a large path.
		/// </summary>
		/// <param name="path">Long(er) path</param>
		/// <returns>Check if file exists. Note: A network drive can't be found!</returns>
		public static bool Exists(string path)
		{
			// The path is searched directly, without a wildcard, so it matches the entry itself.
			// Directories give false.
			string extendedPath = LargePathConverter.ToLargePath(path);
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			if (hFind == new IntPtr(-1))
			{
				return false;
			}
            Kernel32.FindClose(hFind);
			return ((findData.dwFileAttributes & Kernel32.FILE_ATTRIBUTE_DIRECTORY) == 0);
		}

		/// <summary>
		/// Opens a stream to create a large (path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Stream reference</returns>
		public static FileStream Create(string path)
		{
			// Uses a 4096-byte buffer and no options.
			return Create(path, 4096, FileOptions.None); // 4096 comes from http://msdn.microsoft.com/en-us/library/esta5904.aspx
		}

		/// <summary>
		/// Opens a stream to create a large (path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="bufferSize">Buffer size (bytes)</param>
		/// <returns>Stream file</returns>
		public static FileStream Create(string path, int bufferSize)
		{
			return Create(path, bufferSize, FileOptions.None);
		}

		/// <summary>
		/// Opens a stream to create a large (path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="bufferSize">Buffer size (bytes)</param>
		/// <param name="options">Custom options</param>
		/// <returns>Stream file</returns>
		public static FileStream Create(string path, int bufferSize, FileOptions options)
		{
			FileStream steam = null;
			// FileMode.Create truncates an existing file. Its numeric value is passed to
			// CreateFile as the creation disposition, and the FileAccess flags are cast straight
			// to the access mask.
			SafeFileHandle hFile = Kernel32.CreateFile(LargePathConverter.ToLargePath(path), (uint)(FileAccess.Write | FileAccess.Read), (uint)FileShare.None, IntPtr.Zero, (uint)FileMode.Create, (uint)options, IntPtr.Zero);
			int error = Marshal.GetLastWin32Error();
			// ERROR_ALREADY_EXISTS comes with a successful open of an existing file, which was
			// truncated, so it is not treated as a failure.
			if ((error > 0 && error != Kernel32.ERROR_ALREADY_EXISTS) || hFile.IsInvalid) throw WinIOError.GetException(error, path);
			steam = new HandleFileStream(hFile, FileAccess.ReadWrite);
			return steam;
		}

		/// <summary>
		/// Copies a file from one place to another.
		/// </summary>
		/// <param name="sourceFileName">Source path</param>
		/// <param name="destFileName">Destination path</param>
		public static void Copy(string sourceFileName, string destFileName)
		{
			Copy(sourceFileName, destFileName, false);
		}

		/// <summary>
		/// Copies a file from one place to another.
		/// </summary>
		/// <param name="sourceFileName">Source path</param>
		/// <param name="destFileName">Destination path</param>
		/// <param name="overwrite">Overwrite existing file?</param>
		public static void Copy(string sourceFileName, string destFileName, bool overwrite)
		{
			// CopyFile takes "fail if exists", which is the opposite of overwrite.
			if (!Kernel32.CopyFile(LargePathConverter.ToLargePath(sourceFileName), LargePathConverter.ToLargePath(destFileName), !overwrite)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), sourceFileName);
		}

		/// <summary>
		/// Deletes a file.
		/// </summary>
		/// <param name="path">Path to the file</param>
		public static void Delete(string path)
		{
			if (!Kernel32.DeleteFile(LargePathConverter.ToLargePath(path))) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
		}

		/// <summary>
		/// Moves a file. A file cannot be moved over another existing one!
		/// </summary>
		/// <param name="sourceFileName">Source path</param>
		/// <param name="destFileName">Destination path</param>
		public static void Move(string sourceFileName, string destFileName)
		{
			// MoveFile fails when destFileName already exists.
			if (!Kernel32.MoveFile(LargePathConverter.ToLargePath(sourceFileName), LargePathConverter.ToLargePath(destFileName))) throw WinIOError.GetException(Marshal.GetLastWin32Error(), sourceFileName);
		}

		/// <summary>
		/// Opens a stream for a (large path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="mode">Opening mode of the file (i.e. create, truncate, etc.)</param>
		/// <returns>Stream file</returns>
		public static FileStream Open(string path, FileMode mode)
		{
			return Open(path, mode, FileAccess.ReadWrite);
		}

		/// <summary>
		/// Opens a stream for a (large path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="mode">Opening mode of the file (i.e. create, truncate, etc.)</param>
		/// <param name="access">Specifies the access to the file</param>
		/// <returns>Stream file</returns>
		public static FileStream Open(string path, FileMode mode, FileAccess access)
		{
			return Open(path, mode, access, FileShare.None);
		}

		/// <summary>
		/// Opens a stream for a (large path) file.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="mode">Opening mode of the file (i.e. create, truncate, etc.)</param>
		/// <param name="access">Specifies the access to the file</param>
		/// <param name="share">Specifies what other file handles are allowed</param>
		/// <returns>Stream file</returns>
		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
		{
			FileStream steam = null;
			// The FileAccess value is passed to CreateFile unchanged, except in Append mode.
			uint fileAcces = (uint)access;
            if (mode == FileMode.Append)
			{
				// Append opens with append-only access and maps to OpenOrCreate, so the file is
				// created if it is missing. The stream is still built with the caller's access
				// value.
				fileAcces = FILE_APPEND_DATA;
				mode = FileMode.OpenOrCreate;
			}
			SafeFileHandle hFile = Kernel32.CreateFile(LargePathConverter.ToLargePath(path), fileAcces, (uint)share, IntPtr.Zero, (uint)mode, (uint)FileAttributes.Normal, IntPtr.Zero);
			int error = Marshal.GetLastWin32Error();
			// ERROR_ALREADY_EXISTS only means an existing file was opened (or, with Create, truncated).
			// Any other nonzero error, or an invalid handle, throws after the handle is released.
			if ((error > 0 && error != Kernel32.ERROR_ALREADY_EXISTS) || hFile.IsInvalid)
			{
				hFile.Dispose();
				throw WinIOError.GetException(error, path);
			}
			steam = new HandleFileStream(hFile, access);
            // Moves the position to the end so that appends start after the current content.
            if(fileAcces == FILE_APPEND_DATA && !hFile.IsInvalid) Kernel32.SetFilePointer(hFile, 0, IntPtr.Zero, Kernel32.FILE_END);
            return steam;
		}

		/// <summary>
		/// Opens a stream for a (large path) file in write file attributes mode.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>FileStream</returns>
		private static FileStream OpenEditAttributes(string path)
		{
			FileStream steam = null;
            // Requests only FILE_WRITE_ATTRIBUTES, which SetFileTime needs. The wide sharing lets
            // this work while other handles have the file open.
            SafeFileHandle hFile = Kernel32.CreateFile(LargePathConverter.ToLargePath(path), FILE_WRITE_ATTRIBUTES, (uint)(FileShare.ReadWrite | FileShare.Delete), IntPtr.Zero, (uint)FileMode.Open, (uint)FileAttributes.Normal, IntPtr.Zero);
			int error = Marshal.GetLastWin32Error();
			// Any nonzero last error is treated as a failure here, even when the handle is valid.
			if (error > 0 || hFile.IsInvalid)
			{
				hFile.Dispose();
				throw WinIOError.GetException(error, path);
			}
			steam = new HandleFileStream(hFile, FileAccess.ReadWrite);
			return steam;
		}

		/// <summary>
		/// Opens a file for reading.
		/// </summary>
		/// <param name="filepath">Path to the file</param>
		/// <returns>FileStream object to read the file</returns>
		public static FileStream OpenRead(string filepath)
		{
			// FileShare.Read lets other readers open the file at the same time.
			return Open(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		/// <summary>
		/// Opens a file for writing.
		/// </summary>
		/// <param name="filepath">Path to the file</param>
		/// <returns>FileStream object to write to the file</returns>
		public static FileStream OpenWrite(string filepath)
		{
			// OpenOrCreate keeps existing content, so writes overwrite it from the start without
			// truncating.
			return Open(filepath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
		}

		/// <summary>
		/// Gets the information about a specific file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>WIN32_FIND_DATA object</returns>
		internal static Kernel32.WIN32_FIND_DATA GetFindData(string path)
		{
			string extendedPath = LargePathConverter.ToLargePath(path);
			Kernel32.WIN32_FIND_DATA findData = new Kernel32.WIN32_FIND_DATA();
			IntPtr hFind = Kernel32.FindFirstFile(extendedPath, ref findData);
			if (hFind == new IntPtr(-1)) throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            Kernel32.FindClose(hFind);
			return findData;
		}

		/// <summary>
		/// Gets the attrribute of a file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>File attributes</returns>
		public static FileAttributes GetAttributes(string path)
		{
			int fa = Kernel32.GetFileAttributes(LargePathConverter.ToLargePath(path));
			// GetFileAttributes returns all bits set on failure, which is -1 as an int. Zero is
			// rejected as well.
			if (fa <= 0) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
			return (FileAttributes)fa;
		}

		/// <summary>
		/// Sets the attributes of a file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="attributes">File atrributes</param>
		public static void SetAttributes(string path, FileAttributes attributes)
		{
			if (!Kernel32.SetFileAttributes(LargePathConverter.ToLargePath(path), (uint)attributes)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
		}

		/// <summary>
		/// Gets the creation time of a file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was created</returns>
		public static DateTime GetCreationTime(string path)
		{
			return GetCreationTimeUtc(path).ToLocalTime();
		}

		/// <summary>
		/// Gets the timestamp when the file was created
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was created</returns>
		public static DateTime GetCreationTimeUtc(string path)
		{
			Kernel32.WIN32_FIND_DATA findInfo = GetFindData(path);
			// The low half is cast to uint before the OR, so its sign bit does not spread into the
			// high 32 bits.
			return DateTime.FromFileTimeUtc((long)findInfo.ftCreationTime.dwHighDateTime << 32 | (uint)findInfo.ftCreationTime.dwLowDateTime);
		}

		/// <summary>
		/// Sets the timestamp of creation
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New time</param>
		public static void SetCreationTime(string path, DateTime time)
		{
			SetCreationTimeUtc(path, time.ToUniversalTime());
		}

		/// <summary>
		/// Sets the timestamp of creation
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New time</param>
		public static void SetCreationTimeUtc(string path, DateTime time)
		{
            using (FileStream stream = OpenEditAttributes(path))
			{
				// UNSAFE!! Using Win32 Kernel32 function SetFileTime (http://msdn.microsoft.com/en-us/library/windows/desktop/ms724933(v=vs.85).aspx).
				// The SetFileTime function sets the date and time that the specified file or directory was created, last accessed, or last modified.
				// The file or directory must have been opened with the FILE_WRITE_ATTRIBUTES access right.
				unsafe
				{
					// Splits the 64-bit FILETIME into two halves the way the large-path directory
					// setters do.
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME creationTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					creationTime.dwLowDateTime = (int)fileTime;
					creationTime.dwHighDateTime = (int)(fileTime >> 32);
					if (!Kernel32.SetFileTime(stream.SafeFileHandle, &creationTime, null, null)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		/// <summary>
		/// Gets the timestamp of when the file was last accessed
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was last accessed by anyone</returns>
		public static DateTime GetLastAccessTime(string path)
		{
			return GetLastAccessTimeUtc(path).ToLocalTime();
		}

		/// <summary>
		/// Gets the timestamp of when the file was last accessed
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was last accessed by anyone</returns>
		public static DateTime GetLastAccessTimeUtc(string path)
		{
			Kernel32.WIN32_FIND_DATA findInfo = GetFindData(path);
			return DateTime.FromFileTimeUtc((long)findInfo.ftLastAccessTime.dwHighDateTime << 32 | (uint)findInfo.ftLastAccessTime.dwLowDateTime);
		}

		/// <summary>
		/// Sets the timestamp of last access
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New last access time</param>
		public static void SetLastAccessTime(string path, DateTime time)
		{
			SetLastAccessTimeUtc(path, time.ToUniversalTime());
		}

		/// <summary>
		/// Sets the timestamp of last access
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New last access time</param>
		public static void SetLastAccessTimeUtc(string path, DateTime time)
		{
			using (FileStream stream = OpenEditAttributes(path))
			{
				// UNSAFE!! Using Win32 Kernel32 function SetFileTime (http://msdn.microsoft.com/en-us/library/windows/desktop/ms724933(v=vs.85).aspx).
				// The SetFileTime function sets the date and time that the specified file or directory was created, last accessed, or last modified.
				// The file or directory must have been opened with the FILE_WRITE_ATTRIBUTES access right.
				unsafe
				{
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME lastAccessTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					lastAccessTime.dwLowDateTime = (int)fileTime;
					lastAccessTime.dwHighDateTime = (int)(fileTime >> 32);
					if (!Kernel32.SetFileTime(stream.SafeFileHandle, null, &lastAccessTime, null)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		/// <summary>
		/// Gets the timestamp of when the file was last written to
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was last written successfully</returns>
		public static DateTime GetLastWriteTime(string path)
		{
			return GetLastWriteTimeUtc(path).ToLocalTime();
		}

		/// <summary>
		/// Gets the timestamp of when the file was last written to
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>Date and time the file was last written successfully</returns>
		public static DateTime GetLastWriteTimeUtc(string path)
		{
			Kernel32.WIN32_FIND_DATA findInfo = GetFindData(path);
			return DateTime.FromFileTimeUtc((long)findInfo.ftLastWriteTime.dwHighDateTime << 32 | (uint)findInfo.ftLastWriteTime.dwLowDateTime);
		}

		/// <summary>
		/// Sets the timestamp of the last save to the file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New time stamp</param>
		public static void SetLastWriteTime(string path, DateTime time)
		{
			SetLastWriteTimeUtc(path, time.ToUniversalTime());
		}

		/// <summary>
		/// Sets the timestamp of the last save to the file
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <param name="time">New time stamp</param>
		public static void SetLastWriteTimeUtc(string path, DateTime time)
		{
			using (FileStream stream = OpenEditAttributes(path))
			{
				// UNSAFE!! Using Win32 Kernel32 function SetFileTime (http://msdn.microsoft.com/en-us/library/windows/desktop/ms724933(v=vs.85).aspx).
				// The SetFileTime function sets the date and time that the specified file or directory was created, last accessed, or last modified.
				// The file or directory must have been opened with the FILE_WRITE_ATTRIBUTES access right.
				unsafe
				{
					long fileTime = time.ToFileTimeUtc();
					System.Runtime.InteropServices.ComTypes.FILETIME lastWriteTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
					lastWriteTime.dwLowDateTime = (int)fileTime;
					lastWriteTime.dwHighDateTime = (int)(fileTime >> 32);
					if (!Kernel32.SetFileTime(stream.SafeFileHandle, null, null, &lastWriteTime)) throw WinIOError.GetException(Marshal.GetLastWin32Error(), path);
				}
			}
		}

		/// <summary>
		/// Gets the size of a file in bytes.
		/// </summary>
		/// <param name="path">Path to file</param>
		/// <returns>File size in bytes</returns>
		public static long GetSize(string path)
		{
			Kernel32.WIN32_FIND_DATA findInfo = GetFindData(path);
			// Masking with 0xFFFFFFFFL keeps a low size word with its top bit set from becoming
			// negative. For example, high 1 and low 0x80000000 gives 6442450944.
			return ((long)findInfo.nFileSizeHigh << 32) + (findInfo.nFileSizeLow & 0xFFFFFFFFL);
		}

		/// <summary>
		/// A FileStream that closes the handle it was given when it is closed, as the .NET Framework's
		/// does and Mono's does not.
		/// </summary>
		private sealed class HandleFileStream : FileStream
		{
			private readonly SafeFileHandle handle;

			public HandleFileStream(SafeFileHandle handle, FileAccess access) : base(handle, access)
			{
				this.handle = handle;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				if (disposing) this.handle.Dispose();
			}
		}
	}
}
