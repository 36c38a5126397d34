using System;
using System.Globalization;
using System.IO;
using System.Threading;
using BelraRia.EDiscovery.Common.Tools;
using Xunit;

namespace BelraRia.Tests.Tools
{
	public class ExtractionPathTests
	{
		[Fact]
		public void PathCodecRoundTrips()
		{
			var text = ExtractionPathConverter.FromLongArrayToString(new long[] { 1, 42 }, true);
			Assert.Equal("0000000000000000001 0000000000000000042 00", text);
			Assert.Equal(new long[] { 1, 42 }, ExtractionPathConverter.FromStringToLongArray(text, out var terminated));
			Assert.True(terminated);

			var bytes = ExtractionPathConverter.FromStringBytes("1 42");
			Assert.Equal(16, bytes.Length);
			Assert.Equal("0000000000000000001 0000000000000000042", ExtractionPathConverter.FromBytesToString(bytes));
			Assert.Equal(text, ExtractionPathHelper.AppendDocumentIdToExtractionPath("1 00", 42));
		}

		[Fact]
		public void FamilyAnalysisFindsFamilyAndParent()
		{
			var family = ExtractionPathHelper.GetFamilyDataFromExtractionPath("10 20 30", "zip msg pdf", new[] { "msg" });
			Assert.Equal((30L, 20L, 20L, "pdf"), (family.OriginalId, family.FamilyId, family.ParentId, family.OriginalMimeType));

			var path = ExtractionPathConverter.FromLongArrayToBytes(new long[] { 10, 20, 30 });
			Assert.True(ExtractionPathHelper.GetFamilyDataFromExtractionPath(20, @"a.zip;x\b.msg;x\b\c.pdf", path, "zip msg pdf", out var mime, out var name, out var error));
			Assert.Equal(("msg", "b.msg", ""), (mime, name, error));
			Assert.True(ExtractionPathHelper.TryGetParentId(path, 30, id => id < 30, out var parent));
			Assert.Equal(20, parent);
			Assert.Equal(20, ExtractionPathHelper.GetActualParentId(path));
		}

		[Fact]
		public void MetadataValuesAreFormatted()
		{
			var bytes = ExtractionPathConverter.FromLongArrayToBytes(new long[] { 5 });
			Assert.Equal("0000000000000000005", MetaDataHelper.ConvertValueToMetadataString(bytes, "Ext-Path-Binary"));
			Assert.Equal("0A0B", MetaDataHelper.ConvertValueToMetadataString(new byte[] { 10, 11 }));
			Assert.Equal("a;1", MetaDataHelper.ConvertValueToMetadataString(new object[] { "a", 1 }));
			Assert.Equal("20200102030405", MetaDataHelper.ConvertValueToMetadataString(new DateTime(2020, 1, 2, 3, 4, 4, 600)));
			Assert.Equal(new DateTime(2020, 1, 2), MetaDataHelper.FromFriendlyTimeToDateTime(" 20200102 "));
			Assert.Equal("ReadOnly,Hidden", (FileAttributes.ReadOnly | FileAttributes.Hidden).GetAttributesString());
		}

		[Fact]
		public void FriendlyTimeNearMaxValueAndInOtherCultures()
		{
			Assert.Equal("99991231235959", DateTime.MaxValue.AddMilliseconds(-200).FromDateTimeToFriendlyTime());

			var culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
				Assert.Equal("20200701000000", new DateTime(2020, 7, 1).FromDateTimeToFriendlyTime());
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
