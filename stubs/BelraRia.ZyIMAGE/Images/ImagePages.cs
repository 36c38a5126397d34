// Stand-in for the platform imaging library's page list (ZyIMAGE.Images): the pages of an image in
// order; Add keeps a copy, so the caller may dispose the page it added.
using System.Collections.Generic;

namespace BelraRia.ZyIMAGE.Images
{
	public sealed class ImagePages
	{
		private readonly List<ImagePage> pages = new List<ImagePage>();

		public int Count => pages.Count;

		public ImagePage this[int index] => pages[index];

		public void Add(ImagePage page)
		{
			pages.Add(page.GetCopy());
		}

		internal void AddOwned(ImagePage page)
		{
			pages.Add(page);
		}

		internal void DisposeAll()
		{
			pages.ForEach(p => p.Dispose());
			pages.Clear();
		}
	}
}
