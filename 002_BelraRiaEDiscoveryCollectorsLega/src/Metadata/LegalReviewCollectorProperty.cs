/*
 * Dictionary-backed metadata property built from an XML element, which also reads an optional
 * FormatDst attribute, passing an empty string as the default.
 */
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Processing.MetaData;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Metadata
{
	public class LegalReviewCollectorProperty : DictionaryProperty<string>
	{
		public string FormatDst { get; private set; }

        public LegalReviewCollectorProperty(XElement property)
			: base(property)
        {
			FormatDst = property.GetAttributeValueOrDefault("FormatDst", string.Empty);
        }
	}
}
