/*
 * Tests how DocumentExtractor groups multi-volume files and how FileSystemService copies, lists
 * and deletes files. xUnit creates a fresh instance for each test, so every test gets its own temp
 * folder, created in the constructor and removed in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Common.Processing.Document;
using Xunit;

namespace BelraRia.Tests.Processing
{
	public class FileTests : IDisposable
	{
		/// <summary>
		/// A GUID in the name keeps parallel or repeated runs from sharing a folder.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "t007_" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// The libc symlink call works only on Unix-like systems and returns 0 on success.
		/// </summary>
		[DllImport("libc")]
		static extern int symlink(string target, string linkPath);

		public FileTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			// Attributes are reset to Normal first, so files a test made read-only do not stop the
			// recursive delete.
			foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) File.SetAttributes(file, FileAttributes.Normal);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void MultiVolumeFilesAreGrouped()
		{
			// Expected result: matching volumes group case-insensitively, and img.E04 stays alone
			// because E03 is missing. The multi-file groups come first, followed by single-file
			// groups in input order.
			var groups = new DocumentExtractor().GroupFiles(new[] { "img.E01", "note.txt", "a.zip", "IMG.e02", "img.E04", "a.z01" }).ToList();
			Assert.Equal(new[] { "img.E01", "IMG.e02" }, groups[0]);
			Assert.Equal(new[] { "a.zip", "a.z01" }, groups[1]);
			Assert.Equal("a", groups[1].CoreName);
			Assert.Equal(new[] { "note.txt", "img.E04" }, groups.Skip(2).Select(g => g.MainFile));
		}

		[Fact]
		public void BloombergFilesAreGroupedUnderAnyFolder()
		{
			var extractor = new DocumentExtractor();
			// Enables an extra matcher by name. The msg xml and the att tar.gz with the same stamp
			// group together, while the att with stamp 230102 does not. This holds under either
			// folder.
			extractor.InitializeExtraGroupMatchers(new[] { "bloombergfilegroupmatch" });
			foreach (var folder in new[] { @"C:\in\", @"D:\Data\" })
			{
				var files = new[] { folder + "f.msg.230101.xml", folder + "f.att.230101.tar.gz", folder + "f.att.230102.xml" };
				Assert.Equal(files.Take(2), extractor.GroupFiles(files).First());
			}
		}

		[Fact]
		public void EnCaseExtendedVolumesGoOnAfter99()
		{
			// Trace: Ex01 to Ex99 are followed by ExAA and ExAB, and all 101 files form a single
			// group.
			var files = Enumerable.Range(1, 99).Select(i => "img.Ex" + i.ToString("D2")).Concat(new[] { "img.ExAA", "img.ExAB" }).ToList();
			Assert.Equal(files, new DocumentExtractor().GroupFiles(files).Single());
		}

		[Fact]
		public void FileSystemServiceCopiesListsAndDeletes()
		{
			var service = new FileSystemService();
			var source = Path.Combine(dir, "a.txt");
			File.WriteAllText(source, "abc");
			var copy = Path.Combine(dir, "x", "y", "b.txt");
			// The copy's x/y folders do not exist yet, so the copy has to create them.
			service.CopyFileAndVerify(source, copy);
			Assert.Equal("abc", File.ReadAllText(copy));
			Assert.Throws<CommonCoreException>(() => service.CopyFileAndVerify(Path.Combine(dir, "none"), copy));
			// The recursive listing includes files in subfolders: a.txt, then x/y/b.txt.
			Assert.Equal(new[] { source, copy }, service.GetFilePathsInFolderRecursively(dir));

			File.SetAttributes(copy, FileAttributes.ReadOnly);
			// The read-only copy inside x must not stop the folder from being deleted.
			service.DeleteFolderRecursively(Path.Combine(dir, "x"));
			Assert.False(Directory.Exists(Path.Combine(dir, "x")));
			service.DeleteFileSilently(source);
			Assert.False(File.Exists(source));
		}

		[Fact]
		public void DeleteFolderRecursivelyLeavesTheTargetOfALinkInsideAlone()
		{
			Directory.CreateDirectory(Path.Combine(dir, "out"));
			File.WriteAllText(Path.Combine(dir, "out", "keep.txt"), "k");
			Directory.CreateDirectory(Path.Combine(dir, "x"));
			Assert.Equal(0, symlink(Path.Combine(dir, "out"), Path.Combine(dir, "x", "link")));
			new FileSystemService().DeleteFolderRecursively(Path.Combine(dir, "x"));
			Assert.False(Directory.Exists(Path.Combine(dir, "x")));
			Assert.True(File.Exists(Path.Combine(dir, "out", "keep.txt")));
		}

		[Fact]
		public void RemoveFileAttributesReturnsTheOriginalOnes()
		{
			var file = Path.Combine(dir, "r.txt");
			File.WriteAllText(file, "r");
			File.SetAttributes(file, FileAttributes.ReadOnly);
			// The returned value holds the attributes from before the call (ReadOnly here), and
			// the file is left with Normal.
			Assert.Equal(FileAttributes.ReadOnly, new FileSystemService().RemoveFileAttributes(file) & FileAttributes.ReadOnly);
			Assert.Equal(FileAttributes.Normal, File.GetAttributes(file));
		}
	}
}
