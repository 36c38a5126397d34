/*
 * Reads required configuration values from XML, throwing XElementException whenever something is
 * missing or malformed. GetElement resolves an XPath relative to the element. The attribute
 * readers start from GetStringAttributeValue and then convert the text with XmlConvert, so XML
 * schema lexical forms apply.
 */
using System;
using System.Xml;
using System.Web;
using System.Xml.Linq;
using System.Xml.XPath;
using log4net;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Util
{
	static class XElementExtentions
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(XElementExtentions));

		internal static XElement GetElement(this XElement element, string nodeName)
		{
			// nodeName is an XPath expression, so it can reach nested nodes. Only the first match
			// is returned.
			XElement value = element.XPathSelectElement(nodeName);
			if (value == null)
			{
				throw new XElementException(string.Format("Could not retrieve setting '{0}.{1}'", element.Name.LocalName, nodeName));
			}

			return value;
		}

		internal static string GetStringAttributeValue(this XElement element, string attributeName)
		{
			XAttribute attr = element.Attribute(attributeName);

			if (attr == null)
			{
				throw new XElementException(string.Format("Could not retrieve setting '{0}.{1}'", element.Name.LocalName, attributeName));
			}

			return attr.Value;
		}

		internal static bool GetBooleanAttributeValue(this XElement element, string attributeName)
		{
			string value = element.GetStringAttributeValue(attributeName);

			try
			{
				// XmlConvert accepts "true", "false", "1" and "0", with surrounding whitespace
				// allowed. "True" or "yes" throw and are reported as not boolean.
				return XmlConvert.ToBoolean(value);
			}
			catch
			{
				throw new XElementException(string.Format("Setting '{0}.{1}' must have a boolean value", element.Name.LocalName, attributeName));
			}
		}

		internal static int GetIntegerAttributeValue(this XElement element, string attributeName)
		{
			string value = element.GetStringAttributeValue(attributeName);

			try
			{
				return XmlConvert.ToInt32(value);
			}
			catch
			{
				throw new XElementException(string.Format("Setting '{0}.{1}' must have an integer value", element.Name.LocalName, attributeName));
			}
		}
	}
}
