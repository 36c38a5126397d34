using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using BelraRia.LargePaths;
using Xunit;

namespace BelraRia.Tests.LargePaths
{
    public class LargePathTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "largepaths-" + Guid.NewGuid().ToString("N"));

        public LargePathTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [DllImport("libc")]
        private static extern int symlink(string target, string linkPath);

        private string At(params string[] parts) => Path.Combine(new[] { root }.Concat(parts).ToArray());

        private static void Write(FileStream stream, string text)
        {
            using (stream)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static string Read(string path)
        {
            using (var reader = new StreamReader(LargePathFile.OpenRead(path)))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void FileOperations_CreateReadCopyMoveAppendAttributesTimeDelete()
        {
            string a = At("a.txt"), b = At("b.txt"), c = At("c.txt");
            var time = new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc);

            Write(LargePathFile.Create(a), "abc");
            LargePathFile.Copy(a, b);
            LargePathFile.Move(b, c);
            Write(LargePathFile.Open(c, FileMode.Append, FileAccess.Write), "d");
            LargePathFile.SetAttributes(c, FileAttributes.ReadOnly);
            FileAttributes readOnly = LargePathFile.GetAttributes(c);
            LargePathFile.SetAttributes(c, FileAttributes.Normal);
            LargePathFile.SetLastWriteTimeUtc(c, time);

            Assert.Equal("abc", Read(a));
            Assert.Equal("abcd", File.ReadAllText(c));
            Assert.Equal(4, LargePathFile.GetSize(c));
            Assert.False(LargePathFile.Exists(b));
            Assert.False(LargePathFile.Exists(root));
            Assert.True(readOnly.HasFlag(FileAttributes.ReadOnly));
            Assert.Equal(time, LargePathFile.GetLastWriteTimeUtc(c));
            LargePathFile.Delete(c);
            Assert.False(LargePathFile.Exists(c));
        }

        [Fact]
        public void DirectoryOperations_CreateListMoveTimesDelete()
        {
            string deep = At("d", "e", "f");
            var time = new DateTime(2002, 3, 4, 5, 6, 7, DateTimeKind.Utc);

            LargePathDirectory.CreateDirectory(deep);
            LargePathDirectory.CreateDirectory(At("d", "g"));
            File.WriteAllText(At("d", "x.txt"), "x");
            File.WriteAllText(At("d", "y.log"), "y");
            LargePathDirectory.Move(At("d", "g"), At("d", "h"));
            LargePathDirectory.SetLastWriteTimeUtc(deep, time);

            Assert.True(LargePathDirectory.Exists(deep));
            Assert.False(LargePathDirectory.Exists(At("d", "x.txt")));
            Assert.Equal(new[] { At("d", "e"), At("d", "h") }, LargePathDirectory.GetDirectories(At("d")).OrderBy(p => p));
            Assert.Equal(new[] { At("d", "x.txt"), At("d", "y.log") }, LargePathDirectory.GetFiles(At("d")).OrderBy(p => p));
            Assert.Equal(new[] { At("d", "x.txt") }, LargePathDirectory.GetFiles(At("d"), "*.txt"));
            Assert.Equal(4, LargePathDirectory.GetFileSystemEntries(At("d")).Length);
            Assert.Empty(LargePathDirectory.GetFiles(At("d"), "*.doc"));
            Assert.Equal(time, LargePathDirectory.GetLastWriteTimeUtc(deep));
            LargePathDirectory.Delete(At("d"), true);
            Assert.False(Directory.Exists(At("d")));
        }

        [Fact]
        public void RecursiveDelete_LeavesTheTargetOfALinkInsideAlone()
        {
            Directory.CreateDirectory(At("out"));
            File.WriteAllText(At("out", "keep.txt"), "k");
            Directory.CreateDirectory(At("tree"));
            Assert.Equal(0, symlink(At("out"), At("tree", "link")));

            LargePathDirectory.Delete(At("tree"), true);
            Assert.False(Directory.Exists(At("tree")));
            Assert.True(File.Exists(At("out", "keep.txt")));
        }

        [Fact]
        public void InfoObjects_DescribeAndHandleTheirEntries()
        {
            var dir = new LargePathDirectoryInfo(root + "/");
            LargePathDirectoryInfo sub = dir.CreateSubdirectory("s");
            var file = new LargePathFileInfo(Path.Combine(sub.FullName, "n.dat"));
            Write(file.Create(), "12345");
            LargePathFileInfo copy = file.CopyTo(At("s", "m.dat"));
            copy.MoveTo(At("k.dat"));

            Assert.Equal(root, dir.FullName);
            Assert.Equal(@"\\?\" + root, dir.LargePathFullName);
            Assert.Equal(("n.dat", ".dat", sub.FullName), (file.Name, file.Extension, file.DirectoryName));
            Assert.True(file.Exists && file.Directory.Exists && copy.Exists);
            Assert.Equal(5, file.Length);
            Assert.Equal(At("k.dat"), copy.FullName);
            Assert.Equal(root, sub.Parent.FullName);
            Assert.Equal(new[] { "s", "k.dat" }, dir.GetFileSystemInfos().Select(i => i.Name));
            Assert.Equal("n.dat", sub.GetFiles("*.dat").Single().Name);
            sub.Delete(true);
            Assert.False(sub.Exists);
        }

        [Fact]
        public void Errors_MapToTheMatchingExceptions()
        {
            string a = At("a.txt"), b = At("b.txt");
            File.WriteAllText(a, "a");
            File.WriteAllText(b, "b");
            Directory.CreateDirectory(At("full", "x"));

            Assert.Throws<FileNotFoundException>(() => LargePathFile.OpenRead(At("none.txt")));
            Assert.Throws<DirectoryNotFoundException>(() => LargePathFile.OpenRead(At("none", "a.txt")));
            Assert.Throws<DirectoryNotFoundException>(() => LargePathDirectory.GetFiles(At("none")));
            Assert.Contains(a, Assert.Throws<LargePathException>(() => LargePathFile.Copy(a, b)).Message);
            Assert.Contains(a, Assert.Throws<LargePathException>(() => LargePathFile.Move(a, b)).Message);
            Assert.Throws<LargePathException>(() => LargePathDirectory.Delete(At("full")));
            Assert.Throws<ArgumentNullException>(() => new LargePathFileInfo(null));
            using (LargePathFile.Open(a, FileMode.Open))
            {
                Assert.Throws<IOException>(() => LargePathFile.OpenRead(a));
            }
            Assert.Equal("a", Read(a));
        }

        [Fact]
        public void OpenAndOpenWrite_AcceptAnExistingFile()
        {
            string a = At("a.txt");
            File.WriteAllText(a, "hello");

            Write(LargePathFile.OpenWrite(a), "J");
            Assert.Equal("Jello", File.ReadAllText(a));
            Write(LargePathFile.Open(a, FileMode.Create), "new");
            Assert.Equal("new", File.ReadAllText(a));
        }

        [Fact]
        public void GetParent_GivesEveryParentUpToTheRoot()
        {
            string top = "/" + root.Split('/')[1];

            Assert.Equal(At("a"), LargePathDirectory.GetParent(At("a", "b")).FullName);
            Assert.Equal(Path.GetFullPath("a/b"), LargePathDirectory.GetParent("a/b/c").FullName);
            Assert.Equal("/", LargePathDirectory.GetParent(top).FullName);
            Assert.Null(LargePathDirectory.GetParent("/"));
            Assert.Null(LargePathDirectory.GetParent(@"\\server\share"));
        }

        [Fact]
        public void GetDirectoriesAllDirectories_SearchesInsideFoldersThatDoNotMatch()
        {
            Directory.CreateDirectory(At("a", "b1", "b2"));
            Directory.CreateDirectory(At("b3"));

            string[] found = LargePathDirectory.GetDirectories(root, "b*", SearchOption.AllDirectories);

            Assert.Equal(new[] { At("a", "b1"), At("a", "b1", "b2"), At("b3") }, found.OrderBy(p => p));
        }

        [Fact]
        public void RelativePaths_AreMadeFull()
        {
            Assert.Equal(Path.GetFullPath("rel/x.txt"), new LargePathFileInfo("rel/x.txt").FullName);
            Assert.Equal(Path.GetFullPath("rel"), new LargePathDirectoryInfo("rel").FullName);
        }
    }
}
