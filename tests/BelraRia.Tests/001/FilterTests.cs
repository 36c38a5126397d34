/*
 * Tests the collector helpers. The behaviours covered are file filtering by name mask and by
 * detected mime type, the date filter built from a serialized range, metadata limited to the
 * requested properties, checks on a source folder, and parsing settings against a collector's
 * declared names. TempFolder gives each test its own scratch folder and deletes it afterwards.
 * MimeHostLocator is installed as the global service locator by the first test before it filters
 * by mime type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using BelraRia.EDiscovery.Collectors.Common;
using BelraRia.EDiscovery.Collectors.Common.FileMetadata;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using BelraRia.Mime;
using BelraRia.Mime.Interface;
using CommonServiceLocator;
using Xunit;

namespace BelraRia.Tests.CollectorsCommon
{
	/// <summary>
	/// A temp folder removed with its content.
	/// </summary>
	internal sealed class TempFolder : IDisposable
	{
		/// <summary>
		/// Each instance gets a new folder under the system temp path, named "cc001-" plus a
		/// 32-hex-digit GUID with no dashes, so tests running in parallel never share files.
		/// </summary>
		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cc001-" + Guid.NewGuid().ToString("N"));

		public TempFolder()
		{
			Directory.CreateDirectory(Path);
		}

		/// <summary>
		/// Any folders named in the relative path are created first, so "sub/a.txt" works. An
		/// existing file is overwritten, and the full path is returned.
		/// </summary>
		public string File(string name, string content = "")
		{
			string path = System.IO.Path.Combine(Path, name);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			System.IO.File.WriteAllText(path, content);
			return path;
		}

		public void Dispose()
		{
			// Deletes recursively. Only an IOException is swallowed (for example a file still held
			// open), so cleanup never fails the test for that reason; other exceptions still
			// propagate.
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// The service locator of a host, handing out the mime service stand-in.
	/// </summary>
	internal sealed class MimeHostLocator : ServiceLocatorImplBase
	{
		/// <summary>
		/// One shared instance, so repeated Register calls install a provider that hands out the
		/// same object and the same mime service.
		/// </summary>
		private static readonly MimeHostLocator Instance = new MimeHostLocator();
		private readonly IMimeService mimeService = new MimeService();

		public static void Register()
		{
			ServiceLocator.SetLocatorProvider(() => Instance);
		}

		/// <summary>
		/// The key is ignored. Any type other than IMimeService throws, and the message names that
		/// type.
		/// </summary>
		protected override object DoGetInstance(Type serviceType, string key)
		{
			if (serviceType == typeof(IMimeService))
			{
				return mimeService;
			}
			throw new InvalidOperationException("Not registered: " + serviceType);
		}

		/// <summary>
		/// For unregistered types this returns an empty array rather than throwing, unlike single
		/// lookups.
		/// </summary>
		protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
		{
			return serviceType == typeof(IMimeService) ? new object[] { mimeService } : new object[0];
		}
	}

	public class FilterTests
	{
		[Fact]
		public void FilterFileMatchesNameMasksAndDetectedMimeTypeIgnoringCase()
		{
			MimeHostLocator.Register();
			using (var temp = new TempFolder())
			{
				// The content begins with a PDF header while the name ends in .bin. A match can
				// therefore come only from the detected content, not from the "*.doc" name mask.
				string pdf = temp.File("scan.bin", "%PDF-1.4\n1 0 obj\n<< >>\nendobj\n%%EOF\n");
				string text = temp.File("notes.txt", "plain words");
				var pdfByMime = new List<FileExtensionInfo>
				{
					new FileExtensionInfo { Extension = "*.doc" },
					new FileExtensionInfo { Extension = "application/pdf", IsMimeType = true }
				};

				// The expected result reports the detected mime type and a null Extension, because
				// the mime entry matched, not a name mask.
				var match = CollectorHelper.FilterFile(pdfByMime, pdf);
				Assert.True(match.IsMatch);
				Assert.Equal("application/pdf", match.MimeType);
				Assert.Null(match.Extension);

				// The text file fits neither entry, so the result carries no mime type.
				var miss = CollectorHelper.FilterFile(pdfByMime, text);
				Assert.False(miss.IsMatch);
				Assert.Null(miss.MimeType);

				// The upper-case mask still matches notes.txt, and the result gives back the mask
				// as written, not the file's own extension.
				var byName = CollectorHelper.FilterFile(new List<FileExtensionInfo> { new FileExtensionInfo { Extension = "*.TXT" } }, text);
				Assert.True(byName.IsMatch);
				Assert.Equal("*.TXT", byName.Extension);
			}
		}

		[Fact]
		public void FileNameMaskTakesRegexCharactersLiterallyAndKeepsTheDotOfAnOpenExtension()
		{
			// Regex metacharacters in a mask are matched literally. Read as a regex, "a+b.txt"
			// would match "aab.txt"; the test expects it not to.
			Assert.True(CollectorHelper.FitsFileNameMask("Copy (2).docx", "Copy (2).docx"));
			Assert.True(CollectorHelper.FitsFileNameMask("a+b.txt", "a+b.txt"));
			Assert.False(CollectorHelper.FitsFileNameMask("aab.txt", "a+b.txt"));
			Assert.True(CollectorHelper.FitsFileNameMask("c++.TXT", "c++.txt"));
			Assert.True(CollectorHelper.FitsFileNameMask("x[1]{2}$^.txt", "x[1]{2}$^.*"));

			// "report.*" also matches a name with no extension, but its dot must be there if any
			// extension follows, so "reportcard.pdf" fails while "report*" accepts it.
			Assert.True(CollectorHelper.FitsFileNameMask("REPORT", "report.*"));
			Assert.True(CollectorHelper.FitsFileNameMask("report.pdf", "report.*"));
			Assert.False(CollectorHelper.FitsFileNameMask("reportcard.pdf", "report.*"));
			Assert.True(CollectorHelper.FitsFileNameMask("reportcard.pdf", "report*"));
			Assert.True(CollectorHelper.FitsFileNameMask("any", "*.*"));
			// "?" stands for one character, and the mask is anchored at the end, so the trailing
			// "x" in "a1.pdfx" breaks the match.
			Assert.True(CollectorHelper.FitsFileNameMask("a1.pdf", "a?.pdf"));
			Assert.False(CollectorHelper.FitsFileNameMask("a1.pdfx", "a?.pdf"));
		}

		[Fact]
		public void DateRangeSettingFiltersFilesByTheChosenDate()
		{
			var range = new FileDateRange
			{
				RangeType = FileDateRangeType.Period,
				StartDate = new DateTime(2020, 3, 5),
				EndDate = new DateTime(2020, 3, 10),
				FileProperty = FileDateProperty.Modified
			};
			// Writing through an XmlWriter makes DataContractJsonSerializer emit its XML mapping
			// of the JSON. That XML string is what GetFileDateRange is given.
			var xml = new StringBuilder();
			using (var writer = XmlWriter.Create(xml))
			{
				new DataContractJsonSerializer(typeof(FileDateRange)).WriteObject(writer, range);
			}
			var filter = DateRangeHelper.GetFileDateRangeFilter(DateRangeHelper.GetFileDateRange(xml.ToString()));

			using (var temp = new TempFolder())
			{
				string file = temp.File("a.txt");
				// 23:59 on the end date is still inside the range, so the end date covers its
				// whole day. Midnight on March 11 is outside, and so is 23:00 on March 4, before
				// the start.
				File.SetLastWriteTime(file, new DateTime(2020, 3, 10, 23, 59, 0));
				Assert.True(filter(file));
				File.SetLastWriteTime(file, new DateTime(2020, 3, 11));
				Assert.False(filter(file));
				File.SetLastWriteTime(file, new DateTime(2020, 3, 4, 23, 0, 0));
				Assert.False(filter(file));
			}
		}

		[Fact]
		public void FileMetaDataHoldsOnlyTheRequestedProperties()
		{
			using (var temp = new TempFolder())
			{
				string file = temp.File("doc.txt", "12345");
				// Only "true" and "True" switch a property on, given the expected count of 3: the
				// file name, the size and the modified time. "yes" is not taken as true.
				var wanted = new FilePropertiesToRetrieve(new Dictionary<string, string>
				{
					[CollectorHelper.RetrieveSize] = "true",
					[CollectorHelper.RetrieveModifiedTimeStamp] = "True",
					[CollectorHelper.RetrieveAccessedTimeStamp] = "yes",
					[CollectorHelper.RetrieveAttributes] = "false"
				});
				File.SetLastWriteTimeUtc(file, new DateTime(2021, 6, 7, 8, 9, 10, DateTimeKind.Utc));

				var metaData = CollectorHelper.GetFileMetaData(wanted, file);

				// The original file name is present although it was not requested. The size is "5"
				// for the five bytes of "12345".
				Assert.Equal(3, metaData.Count);
				Assert.Equal("doc.txt", metaData[FieldNames.OriginalFileName]);
				Assert.Equal("5", metaData[FieldNames.Size]);
				// The UTC write time 2021-06-07 08:09:10 is expected as yyyyMMddHHmmss digits in
				// UTC.
				Assert.Equal("20210607080910", metaData[FieldNames.ModifiedTimestamp]);
			}
		}

		[Fact]
		public void SourceFolderMustBeNamedExistingAndListable()
		{
			using (var temp = new TempFolder())
			{
				// A readable folder passes without throwing. A whitespace-only name fails, and so
				// does a missing subfolder, whose message contains "not found".
				CollectorHelper.AssertSourceFolderIsReadable(temp.Path);
				Assert.Throws<CollectorException>(() => CollectorHelper.AssertSourceFolderIsReadable(" "));
				var missing = Assert.Throws<CollectorException>(() => CollectorHelper.AssertSourceFolderIsReadable(Path.Combine(temp.Path, "gone")));
				Assert.Contains("not found", missing.Message);
			}
		}

		[Fact]
		public void SettingsAreParsedWithDefaultsAndMissingRequiredOnesReported()
		{
			// Source and Target have no default, so both are required. Threads defaults to "4".
			var info = new CollectorInfo("c", "d", false);
			info.SettingNames.Add(new SettingInfo("Source", SettingType.String));
			info.SettingNames.Add(new SettingInfo("Target", SettingType.String));
			info.SettingNames.Add(new SettingInfo("Threads", SettingType.Int, defaultValue: "4"));

			var missing = Assert.Throws<CollectorException>(() => LocationSettingsHelper.ParseSettings(new Dictionary<string, string>(), info));
			// Both names appear in one message, so every missing setting is reported at once
			// rather than only the first.
			Assert.Contains("Source", missing.Message);
			Assert.Contains("Target", missing.Message);

			var parsed = LocationSettingsHelper.ParseSettings(new Dictionary<string, string> { ["Source"] = "/in", ["Target"] = "/out" }, info);
			Assert.Equal("/in", parsed["Source"]);
			// The value is compared as an object, so it must come back as the int 4. A "4" string
			// or a long 4 would fail.
			Assert.Equal(4, parsed["Threads"]);
		}
	}
}
