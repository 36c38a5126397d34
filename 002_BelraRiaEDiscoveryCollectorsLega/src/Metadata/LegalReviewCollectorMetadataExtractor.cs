/*
 * Builds a metadata extractor over string dictionaries whose properties are
 * LegalReviewCollectorProperty objects. The constructor is protected, so instances come from
 * CreateMetaDataExtractor, which passes the property-description string and a factory that wraps
 * each XElement.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using BelraRia.EDiscovery.Common.Processing.MetaData;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Metadata
{
	public class LegalReviewCollectorMetadataExtractor : MetaDataExtractor<Dictionary<string, string>>
	{
		protected LegalReviewCollectorMetadataExtractor(string extractedProperties, Func<XElement, Property<Dictionary<string, string>>> propertyCreator) : base(extractedProperties, propertyCreator)
		{
		}

		public static IMetaDataExtractor<Dictionary<string, string>> CreateMetaDataExtractor(string extractedProperties)
		{
			return new LegalReviewCollectorMetadataExtractor(extractedProperties, p => new LegalReviewCollectorProperty(p));
		}
	}
}
