/*
 * Declares what a file wrapper must expose, all read-only: UTC creation, access and write times,
 * size, attributes, directory and file name.
 */
using System;
using System.IO;

namespace BelraRia.EDiscovery.Collectors.Common.FileMetadata
{
	internal interface IFileInfoDuck
	{
		DateTime CreationTimeUtc { get; }
		DateTime LastAccessTimeUtc { get; }
		DateTime LastWriteTimeUtc { get; }
		long Length { get; }
		FileAttributes Attributes { get; }
		string DirectoryName { get; }
		string FileName { get; }
	}
}
