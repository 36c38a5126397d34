/*
 * Adapts a LargePathFileInfo to the file-metadata interface, reading each value from it only when
 * asked. The timestamp, size and attribute getters wrap any failure in a new Exception whose
 * message names the file's full path, keeping the original as the inner exception. Directory and
 * file name are passed through without that wrapping.
 */
using System;
using System.IO;
using BelraRia.LargePaths;

namespace BelraRia.EDiscovery.Collectors.Common.FileMetadata
{
	public class LargeFileInfoDuck : IFileInfoDuck
	{
		private readonly LargePathFileInfo info;

		public LargeFileInfoDuck(LargePathFileInfo info)
		{
			this.info = info;
		}

		public LargeFileInfoDuck(string filename)
		{
			info = new LargePathFileInfo(filename);
		}

		public DateTime CreationTimeUtc
		{
			get
			{
				try
				{
					return info.CreationTimeUtc;
				}
				catch (Exception e)
				{
					throw new Exception("Failed to retrieve the creation time of '" + info.FullName + "'", e);
				}
			}
		}

		public DateTime LastAccessTimeUtc
		{
			get
			{
				try
				{
					return info.LastAccessTimeUtc;
				}
				catch (Exception e)
				{
					throw new Exception("Failed to retrieve the last access time of '" + info.FullName + "'", e);
				}
			}
		}

		public DateTime LastWriteTimeUtc
		{
			get
			{
				try
				{
					return info.LastWriteTimeUtc;
				}
				catch (Exception e)
				{
					throw new Exception("Failed to retrieve the last write time of '" + info.FullName + "'", e);
				}
			}
		}

		public long Length
		{
			get
			{
				try
				{
					return info.Length;
				}
				catch (Exception e)
				{
					throw new Exception("Failed to retrieve the file size of '" + info.FullName + "'", e);
				}
			}
		}

		public FileAttributes Attributes
		{
			get
			{
				try
				{
					return info.Attributes;
				}
				catch (Exception e)
				{
					throw new Exception("Failed to retrieve attributes of '" + info.FullName + "'", e);
				}
			}
		}

		/// <summary>
		/// Trailing backslashes are stripped, so "C:\Data\" becomes "C:\Data"; a null DirectoryName
		/// would throw a NullReferenceException here, unwrapped.
		/// </summary>
		public string DirectoryName => info.DirectoryName.TrimEnd('\\');

		public string FileName => info.Name;
	}
}
