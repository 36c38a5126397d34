using System;
using System.Collections.Generic;
using System.IO;

namespace BelraRia.LargePaths
{
	// Large path wrapper class
	public class LargePathDirectoryInfo : LargePathFileSystemInfo
	{
		/// <summary>
		/// Directory counterpart of FileInfo. Each member calls LargePathDirectory with FullName,
		/// so nothing is cached and every access goes to the file system.
		/// </summary>
		public LargePathDirectoryInfo(string path) : base(path) { }
		// Creates the directory.
		public void Create()
		{
			// Missing parent directories are created too. It is not an error if the directory
			// already exists.
			LargePathDirectory.CreateDirectory(this.FullName);
		}
		// Creates a subdirectory or subdirectories on the specified path.
		public LargePathDirectoryInfo CreateSubdirectory(string directoryName)
		{
			// directoryName may contain several levels, because CreateDirectory creates all
			// missing parents.
			return LargePathDirectory.CreateDirectory(Path.Combine(this.FullName, directoryName));
		}
		// Deletes a directory.
		public void Delete()
		{
			// Fails unless the directory is empty.
			LargePathDirectory.Delete(this.FullName);
		}
		// Deletes a directory.
		public void Delete(bool recursive)
		{
			LargePathDirectory.Delete(this.FullName, recursive);
		}
		// Returns the subdirectories of the current directory.
		public LargePathDirectoryInfo[] GetDirectories()
		{
			// The returned objects carry the full paths as LargePathDirectory built them from
			// FullName.
			string[] longDirectories = LargePathDirectory.GetDirectories(this.FullName);
			List<LargePathDirectoryInfo> resultList =  new List<LargePathDirectoryInfo>();
			foreach (string directory in longDirectories) resultList.Add(new LargePathDirectoryInfo(directory));
			return resultList.ToArray();
		}
		// Returns the subdirectories that match the specified search pattern.
		public LargePathDirectoryInfo[] GetDirectories(string searchPattern)
		{
			string[] longDirectories = LargePathDirectory.GetDirectories(this.FullName, searchPattern);
			List<LargePathDirectoryInfo> resultList =  new List<LargePathDirectoryInfo>();
			foreach (string directory in longDirectories) resultList.Add(new LargePathDirectoryInfo(directory));
			return resultList.ToArray();
		}
		// Returns a file list from the current directory.
		public LargePathFileInfo[] GetFiles()
		{
			string[] filenames = LargePathDirectory.GetFiles(this.FullName);
			List<LargePathFileInfo> resultList = new List<LargePathFileInfo>();
			foreach (string filename in filenames) resultList.Add(new LargePathFileInfo(filename));
			return resultList.ToArray();
		}
		// Returns a file list from the current directory matching the given search pattern.
		public LargePathFileInfo[] GetFiles(string searchPattern)
		{
			string[] filenames = LargePathDirectory.GetFiles(this.FullName, searchPattern);
			List<LargePathFileInfo> resultList = new List<LargePathFileInfo>();
			foreach (string filename in filenames) resultList.Add(new LargePathFileInfo(filename));
			return resultList.ToArray();
		}
		// Returns an array of FileSystemInfo objects.
		public LargePathFileSystemInfo[] GetFileSystemInfos()
		{
			// Directories are listed before files, in the same order as
			// LargePathDirectory.GetFileSystemEntries.
			string[] directoryNames = LargePathDirectory.GetDirectories(this.FullName);
			List<LargePathFileSystemInfo> resultList = new List<LargePathFileSystemInfo>();
			foreach (string directoryName in directoryNames) resultList.Add(new LargePathDirectoryInfo(directoryName));
			foreach (string filename in LargePathDirectory.GetFiles(this.FullName)) resultList.Add(new LargePathFileInfo(filename));
			return resultList.ToArray();
		}
		// Retrieves an array of FileSystemInfo objects that represent the files and subdirectories matching the specified search criteria.
		public LargePathFileSystemInfo[] GetFileSystemInfos(string searchPattern)
		{
			// The search pattern filters both the directories and the files.
			string[] directoryNames = LargePathDirectory.GetDirectories(this.FullName, searchPattern);
			List<LargePathFileSystemInfo> resultList = new List<LargePathFileSystemInfo>();
			foreach (string directoryName in directoryNames) resultList.Add(new LargePathDirectoryInfo(directoryName));
			foreach (string filename in LargePathDirectory.GetFiles(this.FullName, searchPattern)) resultList.Add(new LargePathFileInfo(filename));
			return resultList.ToArray();
		}
		public void MoveTo(string destDirName)
		{
			LargePathDirectory.Move(this.FullName, destDirName);
			// FullPath is updated only after the move succeeds, so a failed move leaves this
			// object pointing at the old location.
			this.FullPath = LargePathConverter.ToLargePath(destDirName);
		}
		// Properties
		// Gets a value indicating whether the directory exists.
		public override bool Exists { get { return LargePathDirectory.Exists(this.FullName); } }
		// Gets the parent directory of a specified subdirectory.
		public LargePathDirectoryInfo Parent { get { return LargePathDirectory.GetParent(this.FullName); } }
		// Attributes
		public FileAttributes Attributes
		{
			get { return LargePathDirectory.GetAttributes(this.FullName); }
			set { LargePathDirectory.SetAttributes(this.FullName, value); }
		}
		public DateTime CreationTime
		{
			get { return LargePathDirectory.GetCreationTime(this.FullName); }
			set { LargePathDirectory.SetCreationTime(this.FullName, value); }
		}
		public DateTime CreationTimeUtc
		{
			get { return LargePathDirectory.GetCreationTimeUtc(this.FullName); }
			set { LargePathDirectory.SetCreationTimeUtc(this.FullName, value); }
		}
		public DateTime LastAccessTime
		{
			get { return LargePathDirectory.GetLastAccessTime(this.FullName); }
			set { LargePathDirectory.SetLastAccessTime(this.FullName, value); }
		}
		public DateTime LastAccessTimeUtc
		{
			get { return LargePathDirectory.GetLastAccessTimeUtc(this.FullName); }
			set { LargePathDirectory.SetLastAccessTimeUtc(this.FullName, value); }
		}
		public DateTime LastWriteTime
		{
			get { return LargePathDirectory.GetLastWriteTime(this.FullName); }
			set { LargePathDirectory.SetLastWriteTime(this.FullName, value); }
		}
		public DateTime LastWriteTimeUtc
		{
			get { return LargePathDirectory.GetLastWriteTimeUtc(this.FullName); }
			set { LargePathDirectory.SetLastWriteTimeUtc(this.FullName, value); }
		}
	}
}
