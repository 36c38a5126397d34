/*
 * Removes or escapes characters that XML 1.0 does not allow while keeping valid surrogate pairs
 * intact; both public methods share one scan and differ only in whether invalid characters are
 * dropped or written out as text.
 */
using System;
using System.Text;
using System.Xml;

namespace BelraRia.EDiscovery.Common.Tools.Xml
{
	public static class XmlSanitizer
	{
		public static string ConvertNonValidXmlCharacters(string xmlText)
		{
			return TraverseXml(xmlText, true);
		}


		public static string StripNonValidXmlCharacters(string xmlText)
		{
			return TraverseXml(xmlText, false);
		}

		static string TraverseXml(string xmlText, bool convertInvalidChars)
		{
			if (xmlText == null)
				return null;

			var len = xmlText.Length;
			var sb = new StringBuilder(len);
			for (int i = 0; i < len; i++)
			{
				char ch = xmlText[i];
				//
				// From XML Spec valid chars:
				// #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]     
				// any Unicode character, excluding the surrogate blocks, FFFE, and FFFF.
				//
				if (XmlConvert.IsXmlChar(ch))
				{
					sb.Append(ch);
				}
				else if (i + 1 < len && XmlConvert.IsXmlSurrogatePair(xmlText[i + 1], ch))
				{
					sb.Append(ch);
					sb.Append(xmlText[i + 1]);
					i++;
				}
				else if (convertInvalidChars)
				{
					// For example, U+0001 becomes "0x01;" and U+FFFE becomes "0x0FFFE;", since the
					// prefix is fixed and the hex digits are not padded.
					sb.Append("0x0" + Convert.ToInt32(ch).ToString("X") + ";");
				}
			}
			return sb.ToString();
		}
	}
}
