// Stand-in for the platform imaging library's image (ZyIMAGE.Images.Image): pages are read with
// System.Drawing (any format it decodes, every page of a TIFF) and written as a multi-page RGB TIFF
// (LZW) with BitMiracle.LibTiff.NET, since libgdiplus cannot add pages to a TIFF.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;

namespace BelraRia.ZyIMAGE.Images
{
	public sealed class Image : IDisposable
	{
		private Image()
		{
		}

		public ImagePages Pages { get; } = new ImagePages();

		/// <summary>
		/// Reads every page (frame) of the image in the stream.
		/// </summary>
		public static Image Open(Stream stream)
		{
			var result = new Image();
			using (var source = System.Drawing.Image.FromStream(stream))
			{
				var dimension = new FrameDimension(source.FrameDimensionsList.First());
				int count = source.GetFrameCount(dimension);
				for (int index = 0; index < count; index++)
				{
					source.SelectActiveFrame(dimension, index);
					result.Pages.AddOwned(new ImagePage(ImagePage.CopyOf(source)));
				}
			}
			return result;
		}

		/// <summary>
		/// An empty image to add pages to; TIFF is the only type.
		/// </summary>
		public static Image New(FileType fileType)
		{
			return new Image();
		}

		/// <summary>
		/// Writes the pages as a new TIFF to the stream. The TIFF is made in memory first, since the
		/// writer reads it back and the caller's stream may be write-only.
		/// </summary>
		public void SaveToStream(Stream stream)
		{
			using (var buffer = new MemoryStream())
			{
				WritePages(buffer, "w");
				buffer.WriteTo(stream);
			}
			stream.Flush();
		}

		/// <summary>
		/// Adds the pages after those of the TIFF already in the stream; an empty stream gets a new
		/// TIFF.
		/// </summary>
		public void AppendToStream(Stream stream)
		{
			WritePages(stream, stream.Length == 0 ? "w" : "a");
		}

		private void WritePages(Stream stream, string mode)
		{
			using (Tiff tiff = Tiff.ClientOpen("stream", mode, stream, new OpenTiffStream()))
			{
				if (tiff == null)
				{
					throw new InvalidDataException("The stream does not hold a TIFF image");
				}
				for (int index = 0; index < Pages.Count; index++)
				{
					WritePage(tiff, Pages[index].Bitmap);
				}
			}
			stream.Flush();
		}

		private static void WritePage(Tiff tiff, Bitmap bitmap)
		{
			int width = bitmap.Width;
			int height = bitmap.Height;
			tiff.SetField(TiffTag.IMAGEWIDTH, width);
			tiff.SetField(TiffTag.IMAGELENGTH, height);
			tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
			tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
			tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
			tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
			tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
			tiff.SetField(TiffTag.ROWSPERSTRIP, tiff.DefaultStripSize(0));
			tiff.SetField(TiffTag.XRESOLUTION, (double)bitmap.HorizontalResolution);
			tiff.SetField(TiffTag.YRESOLUTION, (double)bitmap.VerticalResolution);
			tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
			tiff.SetField(TiffTag.SUBFILETYPE, BitMiracle.LibTiff.Classic.FileType.PAGE);

			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			try
			{
				var row = new byte[width * 3];
				for (int y = 0; y < height; y++)
				{
					System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
					// GDI+ keeps blue, green, red; TIFF RGB wants red first.
					for (int x = 0; x < row.Length; x += 3)
					{
						byte blue = row[x];
						row[x] = row[x + 2];
						row[x + 2] = blue;
					}
					if (!tiff.WriteScanline(row, y))
					{
						throw new IOException("Writing a TIFF page failed");
					}
				}
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
			if (!tiff.WriteDirectory())
			{
				throw new IOException("Writing a TIFF page failed");
			}
		}

		public void Dispose()
		{
			Pages.DisposeAll();
		}

		/// <summary>
		/// Leaves the caller's stream open when the TIFF is closed.
		/// </summary>
		private sealed class OpenTiffStream : TiffStream
		{
			public override void Close(object clientData)
			{
			}
		}
	}
}
