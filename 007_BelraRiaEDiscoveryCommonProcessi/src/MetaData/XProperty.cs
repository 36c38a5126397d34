/*
 * Wraps a configuration XML element and exposes its Name and IndexFieldName attributes, read on
 * each access.
 */
using System;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public class XProperty
	{
		public static readonly string NameAttributeKey = "Name";
		public static readonly string IndexFieldNameAttributeKey = "IndexFieldName";

		private XElement property;

		public XProperty(XElement property)
		{
			this.property = property;
		}

		public string GetAttributeValue(string attrName)
		{
			// A missing attribute gives null instead of throwing, so callers see an absent Name or
			// IndexFieldName as null.
			var attr = property.Attribute(attrName);
			if (attr == null)
				return null;

			return attr.Value;
		}

		public String Name
		{
			get
			{
				return this.GetAttributeValue(NameAttributeKey);
			}
		}

		public String IndexFieldName
		{
			get
			{
				return this.GetAttributeValue(IndexFieldNameAttributeKey);
			}
		}
	}
}
