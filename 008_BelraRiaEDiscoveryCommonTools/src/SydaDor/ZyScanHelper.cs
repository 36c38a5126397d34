using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace BelraRia.EDiscovery.Common.Tools.SydaDor
{
	public static class ZyScanHelper
	{
		/// <summary>
		/// Each "object" element anywhere in the file counts as one page, so a file with no objects
		/// gives zero.
		/// </summary>
		public static int GetTotalPageCount(string documentPath)
		{
			var totalPageCount = XDocument.Load(documentPath)
									.Descendants("object")
									.Count();

			return totalPageCount;
		}

		private static string GetDirectoryPath(string documentPath)
		{
			string directoryPath = Path.GetDirectoryName(documentPath);

			// GetDirectoryName returns null for a root path, and Path.Combine cannot take that.
			if (directoryPath == null)
			{
				throw new InvalidOperationException();
			}

			return directoryPath;
		}

		public static string GetPagePath(string documentPath, int pageNumber)
		{
			// Takes the pageNumber-th "link" in document order, one-based; a page number below 1
			// or past the last link makes ElementAt throw.
			string linkValue = XDocument.Load(documentPath).Descendants("link").ElementAt(pageNumber - 1).Value;

			// Rooted links are used as they stand; relative ones are resolved against the folder
			// of the XML file.
			if (Path.IsPathRooted(linkValue))
			{
				return linkValue;
			}

			return Path.Combine(GetDirectoryPath(documentPath), linkValue);
		}

		public static void CreateDocument(string documentPath, IEnumerable<string> links)
		{
			// Object ids are one-based in the order of the links, so the third link gets id "3".
			var objectsElements = links.Select((x, i) =>
					new XElement("object",
						new XAttribute("id", Convert.ToString(i + 1)),
						new XElement("link",
							new XAttribute("type", "image"),
							new XText(x))))
				.Cast<object>()
				.ToArray();

			var document = new XDocument(
				new XElement("belraria",
					new XElement("document",
						new XAttribute("version", "1.1"),
						new XElement("objects", objectsElements)
					)));

			document.Save(documentPath);
		}

		public static string[] GetAllLinks(string documentPath)
		{
			var xDoc = XDocument.Load(documentPath);

			string directoryPath = GetDirectoryPath(documentPath);
			
			return xDoc
					.Descendants("link")
					.Select(x => Path.IsPathRooted(x.Value) ? x.Value : Path.Combine(directoryPath, x.Value))
					.ToArray();
		}

		public static Dictionary<int, Dictionary<int, string>> GetPagesAndLinesMap(string documentPath)
		{
			var xDoc = XDocument.Load(documentPath);

			Func<string, int> newLineCount = x =>
			{
				var count = 1;
				var index = 0;

				while ((index = x.IndexOf(Environment.NewLine, index, StringComparison.Ordinal)) != -1)
				{
					count++;
					index += Environment.NewLine.Length;
				}

				return count;
			};

			// Field text takes up the first lines of the line numbering; a block with N newlines
			// counts as N + 1 lines.
			int fieldBlocksLinesCount = xDoc.Descendants("fields").Sum(x => newLineCount(x.Value));

			// One blank line follows the field lines, so three field lines make the first text
			// line number 4; with no fields, numbering starts at 0.
			int textBlockLineCounter = fieldBlocksLinesCount > 0 ? fieldBlocksLinesCount + 1 : 0;
			
			var pagesAndLinesMap = new Dictionary<int, Dictionary<int, string>>();
			int pageCounter = 1;

			foreach (var objectElement in xDoc.Descendants("object"))
			{
				var linesMap = new Dictionary<int, string>();

				// Pages with no "text" or "l" elements still get an entry, holding an empty map.
				foreach (var textElement in objectElement.Descendants("text").ToArray())
				{
					foreach (var lElement in textElement.Descendants("l"))
					{
						linesMap.Add(textBlockLineCounter, lElement.Value);
						textBlockLineCounter += 1;
					}

				}

				pagesAndLinesMap.Add(pageCounter, linesMap);

				// Two line numbers are skipped between pages, which stands for the separator
				// between page texts.
				textBlockLineCounter += 2;
				pageCounter += 1;
			}

			return pagesAndLinesMap;
		}

		/// <summary>
		///		Builds a new object containing information about pages.
		/// </summary>
		/// <param name="documentPath">The path of document to get page info</param>
		/// <returns>A list of pages with information about links and whether this page contains OCRed text or not.</returns>
		public static IEnumerable<SydaDorTiffPageInfo> GetPageInfos(string documentPath)
		{
			Guard.NotNull(documentPath, nameof(documentPath));

			string directoryPath = GetDirectoryPath(documentPath);

			return XDocument
				.Load(documentPath)
				.Descendants("object")
				.Select((x, i) => new SydaDorTiffPageInfo
					{
						PageNumber = i + 1,
						PageFileLink = x.Descendants("link")
							.Select(l => Path.IsPathRooted(l.Value) ? l.Value : Path.Combine(directoryPath, l.Value))
							.SingleOrDefault(),
						ContainsOCRedText = x.Descendants("text").Descendants("l").Any(),
					});
		}

		public class SydaDorTiffPageInfo
		{
			/// <summary>
			///		The one-based page number.
			/// </summary>
			public int PageNumber { get; set; }

			/// <summary>
			///		The path of the tiff page.
			/// </summary>
			public string PageFileLink { get; set; }

			/// <summary>
			///		Value indicating whether this page contains OCRed text or not
			/// </summary>
			public bool ContainsOCRedText { get; set; }
		}
	}
}
