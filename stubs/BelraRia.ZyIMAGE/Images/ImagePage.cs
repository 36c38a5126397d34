// Stand-in for the platform imaging library's page (ZyIMAGE.Images.ImagePage): one page held as a
// System.Drawing bitmap with its resolution.
using System;
using System.Drawing;

namespace BelraRia.ZyIMAGE.Images
{
	public sealed class ImagePage : IDisposable
	{
		internal ImagePage(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		internal Bitmap Bitmap { get; }

		/// <summary>
		/// An independent copy, same size, pixels and resolution.
		/// </summary>
		public ImagePage GetCopy()
		{
			return new ImagePage(CopyOf(Bitmap));
		}

		internal static Bitmap CopyOf(System.Drawing.Image image)
		{
			var copy = new Bitmap(image);
			// An image with no stored resolution keeps the bitmap's default.
			if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
			{
				copy.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			}
			return copy;
		}

		public void Dispose()
		{
			Bitmap.Dispose();
		}
	}
}
