/*
 * Detects and strips characters outside the XML 1.0 allowed ranges, testing each UTF-16 code unit
 * on its own.
 */
using System;
using System.Web;
using System.Linq;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	class XmlUtil
	{
		public static bool IsValidXmlCharacter(char c)
		{
			// Surrogate units from 0xD800 to 0xDFFF fall outside every range, so both halves of a
			// supplementary character count as invalid and are removed.
			return c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD);
		}

		public static bool HasInvalidXmlCharacters(string text)
		{
			int count = (from c in text where !IsValidXmlCharacter(c) select c).Count();
			return (count > 0);
		}

		public static string RemoveInvalidXmlCharacters(string text)
		{
			return new string((from c in text where IsValidXmlCharacter(c) select c).ToArray());
		}
	}
}
