/*
 * Describes one file by the full path held in the base class and answers each operation by calling
 * LargePathFile with that path, so nothing is cached and each property read goes to the file
 * system. DirectoryName and Extension are worked out from the path string alone.
 */
using System;
using System.IO;

namespace BelraRia.LargePaths
{
	public class LargePathFileInfo : LargePathFileSystemInfo
	{
		public LargePathFileInfo(string path) : base(path) { }

		public LargePathDirectoryInfo Directory { get { return new LargePathDirectoryInfo(this.DirectoryName); } }

		public string DirectoryName
		{
			get
			{
				int last = FullName.LastIndexOfAny(new char[] { '/', '\\' });
				// For "C:\f.txt" the last separator is at index 2 and index 1 is ':', so last
				// becomes 3 and the result is the root "C:\" rather than the drive-relative "C:".
				// For "C:\a\f.txt" the result is "C:\a".
				if(last == 2 && FullName.ToCharArray()[1] == ':') last++;
				return FullName.Substring(0, last);
			}
		}

		public override bool Exists
		{
			get { return LargePathFile.Exists(FullName); }
		}

		public string Extension
		{
			get
			{
				int lastPath = FullName.LastIndexOfAny(new char[] { '/', '\\' });
				int lastDot = FullName.LastIndexOf('.');
				// The dot must follow the last separator and not sit at index 0. In "C:\a.b\file"
				// the dot is at 4 and the separator at 6, giving "", while "C:\d\f.tar.gz" gives
				// ".gz".
				if(lastDot > 0 && lastDot > lastPath) return FullName.Substring(lastDot);
				return "";
			}
		}
		public LargePathFileInfo CopyTo(string destFileName)
		{
			LargePathFile.Copy(this.FullName, destFileName);
			// The returned info holds destFileName exactly as given.
			return new LargePathFileInfo(destFileName);
		}

		public LargePathFileInfo CopyTo(string destFileName, bool overwrite)
		{
			LargePathFile.Copy(this.FullName, destFileName, overwrite);
			return new LargePathFileInfo(destFileName);
		}

		public FileStream Create()
		{
			return LargePathFile.Create(this.FullName);
		}

		public void Delete()
		{
			LargePathFile.Delete(this.FullName);
		}

		public void MoveTo(string destFileName)
		{
			LargePathFile.Move(this.FullName, destFileName);
			// The stored path becomes the large form of the destination only after a successful
			// move, since a failed move throws first.
			this.FullPath = LargePathConverter.ToLargePath(destFileName);
		}

		public FileStream Open(FileMode mode)
		{
			return LargePathFile.Open(this.FullName, mode);
		}

		public FileStream Open(FileMode mode, FileAccess access)
		{
			return LargePathFile.Open(this.FullName, mode, access);
		}

		public FileStream Open(FileMode mode, FileAccess access, FileShare share)
		{
			return LargePathFile.Open(this.FullName, mode, access, share);
		}

		public FileStream OpenRead()
		{
			return LargePathFile.OpenRead(this.FullName);
		}

		public FileStream OpenWrite()
		{
			return LargePathFile.OpenWrite(this.FullName);
		}

		// Attributes
		public FileAttributes Attributes
		{
			get { return LargePathFile.GetAttributes(this.FullName); }
			set { LargePathFile.SetAttributes(this.FullName, value); }
		}
		public DateTime CreationTime
		{
			get { return LargePathFile.GetCreationTime(this.FullName); }
			set { LargePathFile.SetCreationTime(this.FullName, value); }
		}
		public DateTime CreationTimeUtc
		{
			get { return LargePathFile.GetCreationTimeUtc(this.FullName); }
			set { LargePathFile.SetCreationTimeUtc(this.FullName, value); }
		}
		public DateTime LastAccessTime
		{
			get { return LargePathFile.GetLastAccessTime(this.FullName); }
			set { LargePathFile.SetLastAccessTime(this.FullName, value); }
		}
		public DateTime LastAccessTimeUtc
		{
			get { return LargePathFile.GetLastAccessTimeUtc(this.FullName); }
			set { LargePathFile.SetLastAccessTimeUtc(this.FullName, value); }
		}
		public DateTime LastWriteTime
		{
			get { return LargePathFile.GetLastWriteTime(this.FullName); }
			set { LargePathFile.SetLastWriteTime(this.FullName, value); }
		}
		public DateTime LastWriteTimeUtc
		{
			get { return LargePathFile.GetLastWriteTimeUtc(this.FullName); }
			set { LargePathFile.SetLastWriteTimeUtc(this.FullName, value); }
		}
		public long Length { get { return LargePathFile.GetSize(this.FullName); } }

		public bool IsReadOnly
		{
			get { return (Attributes & FileAttributes.ReadOnly) != 0; }
			set
			{
				if (value)
				{
					// Read-modify-write: the current attributes are fetched and written back with
					// only ReadOnly changed, so the other flags are kept.
					this.Attributes |= FileAttributes.ReadOnly;
				}
				else
				{
					this.Attributes = this.Attributes & ~FileAttributes.ReadOnly;
				}
			}
		}
	}
}
