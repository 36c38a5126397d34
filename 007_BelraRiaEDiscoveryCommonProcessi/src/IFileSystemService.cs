using System.IO;

namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// Interface that contains all operations that interact with the file system that are needed to
	/// be able to retrieve files with special flags.
	/// </summary>
	public interface IFileSystemService
	{
		/// <summary>
		/// Copies the <paramref name="originalFileName"/> to <paramref name="targetFileName"/> and
		/// compares the copied file with the original file
		/// </summary>
		/// <param name="originalFileName">The full path of the original file</param>
		/// <param name="targetFileName">The full path of the new file</param>
		void CopyFileAndVerify(string originalFileName, string targetFileName);
		/// <summary>
		/// Gets the <see cref="FileAttributes"/> of the file on the specified path
		/// </summary>
		/// <param name="path">The path to the file</param>
		/// <returns>The <see cref="FileAttributes"/> of the file or -1 if the path does not exist</returns>
		FileAttributes GetFileAttributes(string fileName);
		/// <summary>
		/// Removes the <see cref="FileAttributes"/> of a file on disk and returns the original attributes.
		/// </summary>
		/// <param name="path">The path to the file</param>
		/// <returns>The <see cref="FileAttributes"/> of the file or -1 if the path does not exist</returns>
		FileAttributes RemoveFileAttributes(string fileName);
		/// <summary>
		/// Creates a folder, and all required non-existing folders in its path
		/// </summary>
		/// <param name="path">The path to the folder</param>
		void CreateFolder(string path);
		/// <inheritdoc cref="System.IO.File.CreateHardLink(string, string)" />
		void CreateHardLink(string newName, string existingName);
		/// <inheritdoc cref="System.IO.File.CreateSymbolicLink(string, string)" />
		void CreateSymbolicLink(string newName, string existingName);
		/// <summary>
		/// Deletes a file ignoring access.
		/// </summary>
		/// <param name="fileName">The path to the file</param>
		void DeleteFileSilently(string fileName);
		/// <summary>
		/// Deletes the folder and all files or folders in it, throwing exceptions on failure
		/// </summary>
		/// <param name="folderName">The path to the folder</param>
		void DeleteFolderRecursively(string folderName);
	}
}
