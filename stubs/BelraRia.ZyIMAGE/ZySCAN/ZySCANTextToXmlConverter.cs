// Stand-in for the platform's ZySCAN text converter (ZyIMAGE.ZySCAN): no package reads that text
// format, so the text's lines are written as XML in the document shape the tools read
// (belraria/document/objects/object/text/l), one object per page, pages split at form feeds.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BelraRia.ZyIMAGE.ZySCAN
{
	public static class ZySCANTextToXmlConverter
	{
		public static void Convert(string inputFile, string outputFile)
		{
			string[] pages = File.ReadAllText(inputFile).Split('\f');
			var objects = pages.Select((page, index) =>
				new XElement("object",
					new XAttribute("id", index + 1),
					new XElement("text",
						Lines(page).Select(line => new XElement("l", line)))));
			new XDocument(
				new XElement("belraria",
					new XElement("document",
						new XAttribute("version", "1.1"),
						new XElement("objects", objects)))).Save(outputFile);
		}

		private static IEnumerable<string> Lines(string text)
		{
			using (var reader = new StringReader(text))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					yield return line;
				}
			}
		}
	}
}
