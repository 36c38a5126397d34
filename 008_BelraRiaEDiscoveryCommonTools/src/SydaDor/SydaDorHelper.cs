using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BelraRia.EDiscovery.Common.Tools.SydaDor
{
	public static class SydaDorHelper
	{
		/// <summary>
		/// Page texts and the lines within a page are both joined with a newline.
		/// </summary>
		public static readonly string LineSeparator = Environment.NewLine;
		public static readonly string PageSeparator = Environment.NewLine;

		/// <summary>
		/// Returns array of file names from xml file, where each element correspond the link to image
		/// e.g. 
		///   &lt;link type='image' date='20130620' time='14:08:49.000' size='13800'&gt;Sample_7_w_%d%_01.tiff&lt;/link&gt;
		/// Will return "Sample_7_w_%d%_01.tiff"
		/// </summary>
		public static string[] GetImageFileNamesFromBelraRiaDataXml(string fileName)
		{
			var document = new XmlDocument();
			document.Load(fileName);

			return GetImageFileNamesFromBelraRiaDataXml(document);
		}


		/// <summary>
		/// Returns array of file names from xml file, where each element correspond the link to image
		/// e.g. 
		///   &lt;link type='image' date='20130620' time='14:08:49.000' size='13800'&gt;Sample_7_w_%d%_01.tiff&lt;/link&gt;
		/// Will return "Sample_7_w_%d%_01.tiff"
		/// </summary>
		public static string[] GetImageFileNamesFromBelraRiaDataXml(Func<Stream> openFunc)
		{
			var document = new XmlDocument();
			using (var stream = openFunc())
			{
				document.Load(stream);
			}

			return GetImageFileNamesFromBelraRiaDataXml(document);
		}

		/// <summary>
		/// Returns array of file names from xml file, where each element correspond the link to image
		/// e.g. 
		///   &lt;link type='image' date='20130620' time='14:08:49.000' size='13800'&gt;Sample_7_w_%d%_01.tiff&lt;/link&gt;
		/// Will return "Sample_7_w_%d%_01.tiff"
		/// </summary>
		public static string[] GetImageFileNamesFromBelraRiaDataXml(XmlDocument zytiffXml)
		{
			// Matches image links at any depth, in document order, no matter what element they sit
			// under.
			XmlNodeList imageNodes = zytiffXml.SelectNodes("//link[@type='image']");
			if (imageNodes != null)
			{
				return imageNodes.OfType<XmlNode>().Select(n => n.InnerText).ToArray();
			}   
			return new string[]{};
		}

		public static string GetPathFromXmlWrapper(string file)
		{
			var document = XDocument.Load(file);

			// This is a relative path resolved from the document node; with no belraria/document
			// element the call on the result throws.
			var pathAttribute = document.XPathSelectElement("belraria/document").Attribute("path");
			if (pathAttribute == null || string.IsNullOrWhiteSpace(pathAttribute.Value))
			{
				return null;
			}

			return pathAttribute.Value;
		}

		public static string GetZyScanXmlPageText(XDocument xdoc, int pageNumber)
		{
			// Get the specified page and combine all the text values
			var path = string.Format("/belraria/document/objects/object[@id='{0}']/text/l", pageNumber);

			var pageText = String.Join(LineSeparator, xdoc.XPathSelectElements(path).Select(x => x.Value));

			return pageText;
		}

		/// <summary>
		/// Returns the text from a document as a series of page values
		/// </summary>
		public static IEnumerable<string> GetZyScanXmlTextPages(string sourceXmlFile)
		{
			var doc = XDocument.Load(sourceXmlFile);
			return GetZyScanXmlTextPages(doc);
		}

		public static IEnumerable<string> GetZyScanXmlTextPages(XDocument xDoc)
		{
			// Page numbers 1 to the object count are assumed to match the object ids.
			var pageCnt = Convert.ToInt32(xDoc.XPathEvaluate("count(/belraria/document/objects/object)"));

			for (var page = 1; page <= pageCnt; ++page)
			{
				// The iterator is lazy, so each page is queried only as the caller enumerates.
				yield return GetZyScanXmlPageText(xDoc, page);
			}
		}
	}
}
