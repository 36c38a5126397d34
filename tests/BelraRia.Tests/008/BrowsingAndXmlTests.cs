using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.PathBrowsing;
using BelraRia.EDiscovery.Common.Tools.SydaDor;
using BelraRia.EDiscovery.Common.Tools.Xml;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public sealed class ToolsTempFolder : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		public ToolsTempFolder() => Directory.CreateDirectory(Path);
		public string File(string name, string text = "")
		{
			var file = System.IO.Path.Combine(Path, name);
			System.IO.File.WriteAllText(file, text);
			return file;
		}
		public void Dispose() => Directory.Delete(Path, true);

		/// <summary>
		/// Runs the callback in a new app domain reading the given configuration sections, and
		/// returns what it stored as "result" there.
		/// </summary>
		public static object RunWithConfig(string sections, CrossAppDomainDelegate callback)
		{
			using (var temp = new ToolsTempFolder())
			{
				var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = temp.File("app.config", "<?xml version=\"1.0\"?><configuration>" + sections + "</configuration>") };
				var domain = AppDomain.CreateDomain("config", null, setup);
				try
				{
					domain.DoCallBack(callback);
					return domain.GetData("result");
				}
				finally
				{
					AppDomain.Unload(domain);
				}
			}
		}
	}

	public class BrowsingAndXmlTests
	{
		private class ListBrowser : INetworkBrowserService
		{
			public IEnumerable<string> GetDomainList() => throw new InvalidOperationException("no network");
			public IEnumerable<string> GetComputerList(string domain) => new[] { domain };
			public IEnumerable<string> GetShares(string computerName) => new[] { computerName };
			public IEnumerable<string> GetDirectories(string parentPath) => new[] { "b", "sub" };
			public IEnumerable<string> GetFiles(string parentPath) => new[] { "z.txt" };
		}

		[Fact]
		public void MergedServiceCombinesLocalDirectoryAndSecondSource()
		{
			using (var temp = new ToolsTempFolder())
			{
				Directory.CreateDirectory(Path.Combine(temp.Path, "sub"));
				temp.File("f.txt");
				var merged = new MergedNetworkBrowserService(new NetworkBrowserService(), new ListBrowser());
				Assert.Equal(new[] { "b", "sub" }, merged.GetDirectories(temp.Path));
				Assert.Equal(new[] { "f.txt", "z.txt" }, merged.GetFiles(temp.Path));
				Assert.Empty(new MergedNetworkBrowserService(new ListBrowser(), new ListBrowser()).GetDomainList());
			}
		}

		[Fact]
		public void ZyScanDocumentsAreWrittenAndRead()
		{
			using (var temp = new ToolsTempFolder())
			{
				var doc = Path.Combine(temp.Path, "doc.xml");
				ZyScanHelper.CreateDocument(doc, new[] { "p1.tif", "p2.tif" });
				Assert.Equal(2, ZyScanHelper.GetTotalPageCount(doc));
				Assert.Equal(Path.Combine(temp.Path, "p2.tif"), ZyScanHelper.GetPagePath(doc, 2));
				Assert.Equal(new[] { 1, 2 }, ZyScanHelper.GetPageInfos(doc).Select(p => p.PageNumber));
				Assert.Equal(new[] { "p1.tif", "p2.tif" }, SydaDorHelper.GetImageFileNamesFromBelraRiaDataXml(doc));
				Assert.Throws<ArgumentOutOfRangeException>(() => ZyScanHelper.GetPagePath(doc, 0));
			}
		}

		[Fact]
		public void SydaDorXmlIsParsed()
		{
			using (var temp = new ToolsTempFolder())
			{
				var xml = temp.File("w.xml", @"<belraria><document name='a.msg' path='c:\in' guid='G1'><fields>
<field id='Subject'>Hi</field><field id='emxdoc'><documents><document guid='A1'/><document guid='A2'/></documents></field>
</fields><objects><object id='1'><link type='image' date='20130620' time='14:08:49.250' size='13800'>p1.tiff</link><text><l>one</l><l>two</l></text></object></objects></document></belraria>");
				var wrapper = XmlWrapperData.Parse(xml);
				Assert.Equal(("G1", "Hi"), (wrapper.DocumentId, wrapper.FieldValues["subject"]));
				Assert.Equal(new[] { "A1", "A2" }, wrapper.AttachmentIds);
				Assert.Equal(new[] { "one" + Environment.NewLine + "two" }, SydaDorHelper.GetZyScanXmlTextPages(xml));

				var tiff = ZyTiffData.ParseXml(xml).TiffFiles.Single();
				Assert.Equal(("p1.tiff", 13800L), (tiff.TiffFileName, tiff.Size));
				Assert.Equal(new DateTime(2013, 6, 20, 14, 8, 49, 250), tiff.Date);
			}
		}

		private enum Shade { Light, Dark }

		[Fact]
		public void AttributesAreReadTyped()
		{
			var element = XElement.Parse("<e n='5' b='true' d='1.5' s='x' shade='dark'/>");
			Assert.Equal((5, true, 1.5, "x", Shade.Dark), (element.GetAttribute<int>("n"), element.GetAttribute<bool>("b"), element.GetAttribute<double>("d"), element.GetAttribute<string>("s"), element.GetAttribute<Shade>("shade")));
			Assert.Equal(7L, element.GetAttributeOrDefault("missing", 7L));
			Assert.Throws<InvalidOperationException>(() => element.GetAttribute("missing"));
			Assert.Equal("a0x01F;b", XmlSanitizer.ConvertNonValidXmlCharacters("a\u001fb"));
			Assert.Equal("ab", XmlSanitizer.StripNonValidXmlCharacters("a\u001fb"));
		}

		[Fact]
		public void MissingEnumAttributeGivesDefault()
		{
			Assert.Equal(Shade.Light, XElement.Parse("<e/>").GetAttributeOrDefault("shade", Shade.Light));
		}

		[Fact]
		public void GetOrCreateFollowsThePathUnderEachMatch()
		{
			var root = XElement.Parse("<root><b/><a/></root>");
			var created = root.GetOrCreate("a", "b");
			Assert.Equal("a", created.Parent.Name.LocalName);
			Assert.Same(created, root.GetOrCreate("a", "b"));
		}
	}
}
