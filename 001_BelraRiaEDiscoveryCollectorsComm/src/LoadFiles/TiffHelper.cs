/*
 * Converts, splits and merges TIFF images, and writes blank placeholder TIFFs. The static methods
 * that use the imported Image type all take one static lock, so only one of them runs at a time
 * across all callers; the System.Drawing conversion and the placeholder writer do not take it.
 * Writes go through RetryHelper.ExecuteWithRetry with UnauthorizedAccessException as its type
 * argument, or through Retry.IfAny. Instance members hold the placeholder size and resolution, and
 * report a failed placeholder by setting ErrorsDuringCollecting and raising Error.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using log4net;
using BelraRia.EDiscovery.Common.Workflow;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.LargePaths;
using BelraRia.ZyIMAGE.Images;
using Image = BelraRia.ZyIMAGE.Images.Image;
using Retry = BelraRia.EDiscovery.Common.Workflow.Retry;

namespace BelraRia.EDiscovery.Collectors.Common.LoadFiles
{
	public sealed class TiffHelper
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(TiffHelper));

		private static readonly object syncRoot = new object();

		/// <summary>
		/// Raised only from TryCreateDummy, after ErrorsDuringCollecting has been set.
		/// </summary>
		public event EventHandler<ErrorCollectingEventArgs> Error;

		/// <summary>
		/// Set to true when a placeholder fails; this class never sets it back to false.
		/// </summary>
		public bool ErrorsDuringCollecting { get; set; }
		/// <summary>
		/// Read only by TryCreateDummy; CreateDummy ignores these three and always uses 320 by 240
		/// at 72 dpi.
		/// </summary>
		public int DummyImageWidth { get; set; }
		public int DummyImageHeight { get; set; }
		public int DummyImageResolution { get; set; }

		/// <summary>
		/// The whole open, decode and save sequence sits inside the retry, so a retry reopens and
		/// rereads the source as well as rewriting the output.
		/// </summary>
		public static void ConvertToTiffZyImage(string sourceFile, string destinationFile)
		{
			RetryHelper.ExecuteWithRetry(() =>
			{
				using (var stream = LargePathFile.OpenRead(sourceFile))
				using (var image = System.Drawing.Image.FromStream(stream))
				{
					using (var fs = LargePathFile.OpenWrite(destinationFile))
					{
						image.Save(fs, ImageFormat.Tiff);
					}
				}
			}, $"Save tif image to {destinationFile}", typeof(UnauthorizedAccessException));

		}


		/// <summary>
		/// Copies every page of the source into a new in-memory TIFF and then writes it; only that
		/// write is retried, so the source is read just once.
		/// </summary>
		public static void ConvertToTiffZyImageX(string sourceFile, string destinationFile)
		{
			lock (syncRoot)
			{
				using (var input = LargePathFile.OpenRead(sourceFile))
				using (Image sourceImage = Image.Open(input))
				using (Image outFile = Image.New(FileType.Tiff))
				{
					for (int pageCnt = 0; pageCnt < sourceImage.Pages.Count; pageCnt++)
					{
						using (ImagePage page = sourceImage.Pages[pageCnt].GetCopy())
						{
							outFile.Pages.Add(page);
						}
					}

					RetryHelper.ExecuteWithRetry(() =>
					{
						using (var destinationStream = LargePathFile.OpenWrite(destinationFile))
						{
							outFile.SaveToStream(destinationStream);
						}
					}, $"Save tif image to {destinationFile}", typeof(UnauthorizedAccessException));
				}
			}
		}


		/// <summary>
		/// Writes each page of the source as its own TIFF in destinationDirectory, named after the
		/// original with a one-based page number ("name_0001.tif"), and returns those paths in page
		/// order.
		/// </summary>
		public static string[] SplitMultipageTiff(string sourceTifFile, string originalFileNameWithoutExtension, string destinationDirectory)
		{
			lock (syncRoot)
			{
				using (var input = LargePathFile.OpenRead(sourceTifFile))
				using (Image sourceImage = Image.Open(input))
				{
					// A source with zero pages yields an empty array and writes no file.
					var pageFiles = new string[sourceImage.Pages.Count];
					for (int pageCnt = 0; pageCnt < sourceImage.Pages.Count; pageCnt++)
					{
						// D4 pads to at least four digits, so page 12 of "scan" gives
						// "scan_0012.tif" and page 10000 gives "scan_10000.tif".
						pageFiles[pageCnt] = Path.Combine(destinationDirectory, $"{originalFileNameWithoutExtension}_{pageCnt + 1:D4}.tif");
						using (Image outFile = Image.New(FileType.Tiff))
						using (ImagePage page = sourceImage.Pages[pageCnt].GetCopy())
						{
							outFile.Pages.Add(page);
							// This write is not retried, so a failure ends the split with the
							// earlier pages' files already on disk.
							using (var destinationStream = LargePathFile.Create(pageFiles[pageCnt]))
							{
								outFile.SaveToStream(destinationStream);
							}
						}
					}
					return pageFiles;
				}
			}
		}


		/// <summary>
		/// Appends all pages of each input, in input order, to one output TIFF, opening the output
		/// once per input. Each input stream comes from openInputFunction and is disposed here
		/// after its pages are copied.
		/// </summary>
		public static void MergeToMultipageTiffZyImage(string[] inputImages, string outPutFilePath, int retryCount, TimeSpan retryDelay,
			Func<string, Stream> openInputFunction)
		{
			lock (syncRoot)
			{
				// The first input replaces any output left by an earlier run; later ones append.
				FileMode outputMode = FileMode.Create;
				// With no inputs the output file is neither created nor touched.
				foreach (string inputImage in inputImages)
				{
					using (var inputStream = openInputFunction(inputImage))
					using (Image sourceImage = Image.Open(inputStream))
					using (Image outFile = Image.New(FileType.Tiff))
					{
						for (int pageCount = 0; pageCount < sourceImage.Pages.Count; pageCount++)
						{
							using (ImagePage page = sourceImage.Pages[pageCount].GetCopy())
							{
								outFile.Pages.Add(page);
							}
						}


						// outputMode changes only after this succeeds, so a retried first write
						// still uses Create.
						Retry.IfAny(() =>
						{
							using (var outputFileStream = new FileStream(outPutFilePath, outputMode))
							{
								outFile.AppendToStream(outputFileStream);
							}
						}, retryCount, Retry.Options(retryDelay, "Saving image"));
						// From here on the file is opened without truncation, so pages written for
						// earlier inputs stay.
						outputMode = FileMode.OpenOrCreate;
					}
				}
			}
		}

		/// <summary>
		/// Uses the configured size and resolution. On any failure it sets ErrorsDuringCollecting,
		/// raises Error with an exception that carries only the cause's message, logs, and returns
		/// false instead of throwing.
		/// </summary>
		public bool TryCreateDummy(string outputFile)
		{
			try
			{
				CreateDummyTiff(outputFile, DummyImageWidth, DummyImageHeight, DummyImageResolution);
				SetDummyFileProperties(outputFile);
				return true;
			}
			catch (Exception e)
			{
				ErrorsDuringCollecting = true;
				OnErrorAction(new Exception("Creating dummy failed for " + outputFile + " file with: " + e.Message));
				Logger.ErrorFormat("Creating dummy failed for {0} file", outputFile);
				return false;
			}
		}

		/// <summary>
		/// Any failure propagates to the caller; no event is raised and no flag is set.
		/// </summary>
		public void CreateDummy(string outputFile)
		{
			CreateDummyTiff(outputFile, 320, 240, 72);
			SetDummyFileProperties(outputFile);
		}

		/// <summary>
		/// Stamps fixed creation, access and write times; these calls use System.IO.File rather
		/// than the long-path helper used elsewhere in this class.
		/// </summary>
		private void SetDummyFileProperties(string outputFile)
		{
			File.SetCreationTimeUtc(outputFile, new DateTime(1724, 4, 22));
			File.SetLastAccessTimeUtc(outputFile, new DateTime(1844, 10, 15));
			File.SetLastWriteTimeUtc(outputFile, new DateTime(1856, 5, 6));
		}

		/// <summary>
		/// Fills the bitmap white and saves it as a CCITT Group 4 compressed TIFF, retrying the
		/// save; any failure is logged with the requested size and rethrown unchanged.
		/// </summary>
		private static void CreateDummyTiff(string dummyFileName, int width, int height, float resolution)
		{
			try
			{
				using (var bitmap = new Bitmap(width, height))
				{
					bitmap.SetResolution(resolution, resolution);

					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						graphics.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
					}

					// First throws InvalidOperationException if no encoder reports "image/tiff";
					// the catch below logs it and rethrows it.
					ImageCodecInfo tiffEncoder = ImageCodecInfo.GetImageEncoders().First(e => e.MimeType == "image/tiff");
					using (var parms = new EncoderParameters(1))
					{
						parms.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
						RetryHelper.ExecuteWithRetry(() =>
						{
							bitmap.Save(dummyFileName, tiffEncoder, parms);
						}, $"Save dummy image to {dummyFileName}", typeof(UnauthorizedAccessException));
						Logger.InfoFormat("Created dummy tiff file {0}", dummyFileName);
					}
				}
			}
			catch (Exception)
			{
				Logger.ErrorFormat("CreateDummyTiff fails for document {0} (width:{1} height:{2})", dummyFileName, width, height);
				throw;
			}
		}

		private void OnErrorAction(Exception e)
		{
			Error?.Invoke(this, new ErrorCollectingEventArgs
			{
				Exception = e
			});
		}
	}
}
