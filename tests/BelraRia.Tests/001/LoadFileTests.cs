using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Collectors.Common;
using BelraRia.EDiscovery.Collectors.Common.LoadFiles;
using BelraRia.EDiscovery.Collectors.Common.LoadFiles.TreeBuilder;
using Xunit;

namespace BelraRia.Tests.CollectorsCommon
{
	public class LoadFileTests
	{
		private static readonly FieldDescriptor[] Layout =
		{
			new FieldDescriptor(FieldType.Text | FieldType.Key, "DOCID", null),
			new FieldDescriptor(FieldType.Text | FieldType.LinkToParent, "PARENT", null),
			new FieldDescriptor(FieldType.Date, "SENT", "zsent", true, "Sent")
		};

		[Fact]
		public void UniqueFilePathsKeepTheNameInFreshFolders()
		{
			using (var temp = new TempFolder())
			{
				var helper = new FileHelper(temp.Path);
				string first = helper.GetUniqueFilePath("a.txt");
				string second = helper.GetUniqueFilePath("a.txt");

				Assert.Equal("a.txt", Path.GetFileName(first));
				Assert.NotEqual(first, second);
				Assert.StartsWith(temp.Path, first);
				Assert.True(Directory.Exists(Path.GetDirectoryName(first)));
				Assert.EndsWith(".tif", helper.GetUniqueFilePathWithExtenstion(".tif"));

				// A new destination whose name starts like the last one still gets its own folders.
				string volume = Path.Combine(temp.Path, "volume");
				foreach (Func<string> next in new Func<string>[] { () => helper.GetUniqueFilePath("b.txt"), () => helper.GetUniqueFilePathWithExtenstion(".tif") })
				{
					helper.DestinationDirectory = volume + "-moved";
					Assert.StartsWith(volume + "-moved" + Path.DirectorySeparatorChar, next());
					helper.DestinationDirectory = volume;
					Assert.StartsWith(volume + Path.DirectorySeparatorChar, next());
				}
			}
		}

		[Fact]
		public void EachFolderHoldsAtMostMaxFilesInOneFolder()
		{
			using (var temp = new TempFolder())
			{
				var helper = new FileHelper(temp.Path, 2);
				var byExtension = Enumerable.Range(0, 6).Select(i => Path.GetDirectoryName(helper.GetUniqueFilePathWithExtenstion(".txt")));
				Assert.Equal(new[] { 2, 2, 2 }, byExtension.GroupBy(d => d).Select(g => g.Count()));

				helper = new FileHelper(temp.Path, 2);
				var byName = Enumerable.Range(0, 4).Select(i => Path.GetDirectoryName(Path.GetDirectoryName(helper.GetUniqueFilePath("n.txt"))));
				Assert.Equal(new[] { 2, 2 }, byName.GroupBy(d => d).Select(g => g.Count()));
			}
		}

		[Fact]
		public void FieldLayoutRoundTripsAndIsValidated()
		{
			XDocument schema = SchemaUtil.GetFieldsXmlDoc(Layout);
			var fields = SchemaUtil.GetFields(schema).ToList();

			Assert.Equal(new[] { "DOCID", "PARENT", "SENT" }, fields.Select(f => f.FieldName));
			Assert.Equal(FieldPurpose.LinkToParent, fields[1].FieldPurpose);
			Assert.Equal(FieldFormat.Date, fields[2].FieldFormat);
			Assert.Equal("Sent", fields[2].FriendlyFieldName);
			Assert.Equal("PARENT", SchemaUtil.GetFieldNameParentDocumentId(schema));
			Assert.True(SchemaUtil.StructuredOutputSupport(fields));

			SchemaUtil.ValidateFields(schema, true);
			var twoKeys = SchemaUtil.GetFieldsXmlDoc(Layout.Concat(new[] { new FieldDescriptor(FieldType.Text | FieldType.Key, "ID2", null) }));
			Assert.Throws<Exception>(() => SchemaUtil.ValidateFields(twoKeys, true));
			Assert.Throws<Exception>(() => SchemaUtil.ValidateFields(string.Empty, true, false));
		}

		[Fact]
		public void LoadFileRowsRebuildFamiliesCompletedOnTheirLastDocument()
		{
			XDocument schema = SchemaUtil.GetFieldsXmlDoc(Layout);
			var builder = new DocumentTreeBuilder<string>(schema);
			var errors = new List<Exception>();
			builder.ErrorAction = errors.Add;
			var context = new DataRecordContext("load.dat", new RecordDescriptor(SchemaUtil.GetFields(schema)));
			DataRecord Row(string id, string parent, int line) =>
				new DataRecord(new Dictionary<string, string> { ["DOCID"] = id, ["PARENT"] = parent, ["SENT"] = "" }, context, line);

			builder.Add(Row("D1", "", 1));
			builder.Add(Row("D2", "D1", 2));
			builder.Add(Row("D3", "NONE", 3));
			var completed = new List<string>();
			builder.Tree.DocumentHierachyCompleteEvent += root => completed.Add(root.Id);

			Assert.Contains("load.dat, line 3", errors.Single().Message);
			Assert.Null(builder.Tree.CompleteAndCollectTree("D1", "parent doc"));
			var root = builder.Tree.CompleteAndCollectTree("D2", "child doc");
			Assert.Equal("D1", root.Id);
			Assert.Equal(new[] { "child doc" }, root.GetChilDocument());
			Assert.Equal(new[] { "D1" }, completed);
			Assert.Equal(0, builder.Tree.Count);
		}

		[Fact]
		public void AttachmentRangeOfHyphenatedIdsLinksUnderTheFirstId()
		{
			XDocument schema = SchemaUtil.GetFieldsXmlDoc(new[] { Layout[0], new FieldDescriptor(FieldType.Text | FieldType.AttachmentRange, "RANGE", null) });
			var builder = new DocumentTreeBuilder<string>(schema);
			var errors = new List<Exception>();
			builder.ErrorAction = errors.Add;
			var context = new DataRecordContext("load.dat", new RecordDescriptor(SchemaUtil.GetFields(schema)));
			foreach (string id in new[] { "AB-0001", "AB-0002" })
				builder.Add(new DataRecord(new Dictionary<string, string> { ["DOCID"] = id, ["RANGE"] = "AB-0001 - AB-0002" }, context, 1));

			Assert.Empty(errors);
			Assert.Null(builder.Tree.CompleteAndCollectTree("AB-0001", "parent doc"));
			Assert.Equal("AB-0001", builder.Tree.CompleteAndCollectTree("AB-0002", "child doc").Id);
		}

		[Fact]
		public void FamilyTreeAttachesDetachedNodesAndReportsCompleteFamilies()
		{
			var tree = new DocumentFamilyTree<string>();
			var completed = new List<string>();
			tree.DocumentHierachyCompleteEvent += (s, e) => completed.Add(e.Id);

			tree.AddDetachedNode("child");
			Assert.Equal(new[] { "child" }, tree.GetDetachedNodes());
			tree.AddFamilyRoot("root");
			tree.AddChildNode("root", "child");
			Assert.Empty(tree.GetDetachedNodes());
			Assert.True(tree.DocumentHasChildren("root"));

			tree.AddDocument("root", "R");
			Assert.Empty(completed);
			tree.AddDocument("child", "C");
			Assert.Equal(new[] { "root" }, completed);
			Assert.False(tree.IsNodeInTree("child"));
		}

		[Fact]
		public void FamilyTreeDocumentsAreOnlyDocumentIds()
		{
			var tree = new DocumentFamilyTree<string>();
			tree.AddFamilyRoot("root");
			tree.AddDetachedNode("loose");
			Assert.Equal(new[] { "loose", "root" }, tree.GetDocuments().OrderBy(x => x, StringComparer.Ordinal));
		}

		[Fact]
		public void LoadFilePathsAreResolvedFromTheDataFileAndRebased()
		{
			using (var temp = new TempFolder())
			{
				string image = temp.File(Path.Combine("vol", "IMAGES", "a.tif"));
				Directory.CreateDirectory(Path.Combine(temp.Path, "vol", "DATA"));
				string probe = "/export/IMAGES/a.tif";

				var resolved = PathUtil.ResolveSubstitutionPaths(Path.Combine(temp.Path, "vol", "DATA"), probe);

				Assert.True(resolved.PathFound);
				Assert.Equal(image, PathUtil.RebaseFile(probe, resolved.OriginalPath, resolved.SubstitutionPath));
				Assert.False(PathUtil.ResolveSubstitutionPaths(temp.Path, "/x/missing.tif").PathFound);
				Assert.Equal(Path.Combine("/mnt", "export", "b.tif"), PathUtil.RebaseFile("/export/b.tif", "/nomatch", "/mnt"));
			}
		}

		[Fact]
		public void ZyTextBecomesXmlLinesAndFailuresNameTheInput()
		{
			using (var temp = new TempFolder())
			{
				string input = temp.File("page.txt", "first line\r\nsecond line\n");
				string output = Path.Combine(temp.Path, "page.xml");

				CollectorHelper.FromZyTextToXML(input, output);

				Assert.Equal(new[] { "first line", "second line" }, XDocument.Load(output).Descendants("l").Select(l => l.Value));
				var error = Assert.Throws<Exception>(() => CollectorHelper.FromZyTextToXML(Path.Combine(temp.Path, "none.txt"), output));
				Assert.Contains("none.txt", error.Message);
			}
		}
	}
}
