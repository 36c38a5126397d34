using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BelraRia.EDiscovery.Collectors.Common.LoadFiles;
using BelraRia.EDiscovery.Processors.Interface;
using Xunit;

namespace BelraRia.Tests.CollectorsCommon
{
	/// <summary>
	/// Every test of RetryHelper's shared settings is in this class, so they never run at once.
	/// </summary>
	public class TiffTests
	{
		public TiffTests()
		{
			RetryHelper.InitializeRetryHelper(3, TimeSpan.FromMilliseconds(1));
		}

		private static string Png(TempFolder temp, string name, int width, Color color, ImageFormat format = null)
		{
			string path = Path.Combine(temp.Path, name);
			using (var bitmap = new Bitmap(width, 8))
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(color);
				}
				bitmap.Save(path, format ?? ImageFormat.Png);
			}
			return path;
		}

		/// <summary>
		/// Width and top-left colour of each page.
		/// </summary>
		private static string[] Pages(string file)
		{
			using (var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(file))))
			{
				Assert.Equal(ImageFormat.Tiff.Guid, image.RawFormat.Guid);
				return Enumerable.Range(0, image.GetFrameCount(FrameDimension.Page)).Select(i =>
				{
					image.SelectActiveFrame(FrameDimension.Page, i);
					using (var page = new Bitmap(image))
					{
						return page.Width + " " + page.GetPixel(0, 0).Name;
					}
				}).ToArray();
			}
		}

		[Fact]
		public void ImagesAreConvertedToTiff()
		{
			using (var temp = new TempFolder())
			{
				string png = Png(temp, "a.png", 12, Color.Red);
				TiffHelper.ConvertToTiffZyImage(png, Path.Combine(temp.Path, "a.tif"));
				TiffHelper.ConvertToTiffZyImageX(png, Path.Combine(temp.Path, "b.tif"));

				Assert.Equal(new[] { "12 ffff0000" }, Pages(Path.Combine(temp.Path, "a.tif")));
				Assert.Equal(new[] { "12 ffff0000" }, Pages(Path.Combine(temp.Path, "b.tif")));

				string threePages = Path.Combine(temp.Path, "three.tif");
				TiffHelper.MergeToMultipageTiffZyImage(new[] { png, png, png }, threePages, 1, TimeSpan.Zero, File.OpenRead);
				TiffHelper.ConvertToTiffZyImageX(threePages, Path.Combine(temp.Path, "c.tif"));
				Assert.Equal(new[] { "12 ffff0000", "12 ffff0000", "12 ffff0000" }, Pages(Path.Combine(temp.Path, "c.tif")));
			}
		}

		[Fact]
		public void MergedPagesAreSplitBackInOrder()
		{
			using (var temp = new TempFolder())
			{
				string twoPages = Path.Combine(temp.Path, "two.tif");
				TiffHelper.MergeToMultipageTiffZyImage(new[] { Png(temp, "1.png", 10, Color.Red), Png(temp, "2.png", 11, Color.Lime) }, twoPages, 1, TimeSpan.Zero, File.OpenRead);
				// A BMP, a TIFF that ConvertToTiffZyImage wrote and a placeholder store no resolution.
				string converted = Path.Combine(temp.Path, "4.tif");
				TiffHelper.ConvertToTiffZyImage(Png(temp, "4.png", 13, Color.Yellow), converted);
				string dummy = Path.Combine(temp.Path, "dummy.tif");
				new TiffHelper().CreateDummy(dummy);
				string[] inputs = { twoPages, Png(temp, "3.bmp", 12, Color.Blue, ImageFormat.Bmp), converted, dummy };
				string merged = Path.Combine(temp.Path, "merged.tif");
				string split = Directory.CreateDirectory(Path.Combine(temp.Path, "split")).FullName;

				TiffHelper.MergeToMultipageTiffZyImage(inputs, merged, 2, TimeSpan.FromMilliseconds(1), File.OpenRead);
				string[] pages = TiffHelper.SplitMultipageTiff(merged, "DOC1", split);

				var expected = new[] { "10 ffff0000", "11 ff00ff00", "12 ff0000ff", "13 ffffff00", "320 ffffffff" };
				Assert.Equal(expected, Pages(merged));
				Assert.Equal(Enumerable.Range(1, 5).Select(i => "DOC1_000" + i + ".tif"), pages.Select(Path.GetFileName));
				Assert.All(pages, p => Assert.Equal(split, Path.GetDirectoryName(p)));
				Assert.Equal(expected, pages.SelectMany(Pages));
			}
		}

		[Fact]
		public void MergeReplacesOutputLeftByAnEarlierRun()
		{
			using (var temp = new TempFolder())
			{
				string red = Png(temp, "r.png", 10, Color.Red);
				string blue = Png(temp, "b.png", 12, Color.Blue);
				string merged = Path.Combine(temp.Path, "merged.tif");

				TiffHelper.MergeToMultipageTiffZyImage(new[] { red, red }, merged, 1, TimeSpan.Zero, File.OpenRead);
				TiffHelper.MergeToMultipageTiffZyImage(new[] { blue }, merged, 1, TimeSpan.Zero, File.OpenRead);

				Assert.Equal(new[] { "12 ff0000ff" }, Pages(merged));
			}
		}

		[Fact]
		public void PlaceholderPageIsAMarkedBlankTiffOrAReportedError()
		{
			using (var temp = new TempFolder())
			{
				var helper = new TiffHelper { DummyImageWidth = 40, DummyImageHeight = 30, DummyImageResolution = 100 };
				Exception reported = null;
				helper.Error += (s, e) => reported = e.Exception;
				string dummy = Path.Combine(temp.Path, "dummy.tif");

				Assert.True(helper.TryCreateDummy(dummy));
				Assert.Equal(new[] { "40 ffffffff" }, Pages(dummy));
				// 1856 on Windows; Mono stores times before 1901 as its 32-bit limit in December 1901.
				Assert.True(File.GetLastWriteTimeUtc(dummy) < new DateTime(1902, 1, 1));
				Assert.False(helper.ErrorsDuringCollecting);

				Assert.False(helper.TryCreateDummy(Path.Combine(temp.Path, "no", "dir", "x.tif")));
				Assert.True(helper.ErrorsDuringCollecting);
				Assert.Contains("x.tif", reported.Message);
			}
		}

		[Fact]
		public void RetryRepeatsUntilSuccessButNotOnListedExceptions()
		{
			int calls = 0;
			RetryHelper.ExecuteWithRetry(() => { if (++calls < 3) throw new IOException(); }, "flaky");
			Assert.Equal(3, calls);

			calls = 0;
			Assert.Throws<IOException>(() => RetryHelper.ExecuteWithRetry(() => { calls++; throw new IOException(); }, "always"));
			Assert.Equal(3, calls);

			calls = 0;
			Assert.Throws<UnauthorizedAccessException>(() => RetryHelper.ExecuteWithRetry(() => { calls++; throw new UnauthorizedAccessException(); }, "denied", typeof(UnauthorizedAccessException)));
			Assert.Equal(1, calls);
		}
	}
}
