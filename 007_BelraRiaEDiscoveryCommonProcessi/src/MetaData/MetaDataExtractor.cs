/*
 * Parses a property-list XML into Property objects, keeping elements whose Extract attribute is
 * true and that the creator returns as non-null. It rejects configurations in which two kept
 * properties share an index field name. GetMetaData maps each property that has a value to its
 * index field name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public abstract class MetaDataExtractor<T> : IMetaDataExtractor<T>
	{

		protected MetaDataExtractor(String extractedProperties, Func<XElement, Property<T>> propertyCreator)
		{
			// An empty or whitespace string yields no properties; a missing Extract attribute or a
			// value Boolean.Parse rejects throws instead.
			Properties = string.IsNullOrWhiteSpace(extractedProperties) ? new List<Property<T>>() :
				XDocument.Parse(extractedProperties)
					.Descendants("property")
					.Where(p => Boolean.Parse(p.Attribute("Extract").Value))
					.Select(propertyCreator).Where(p => p != null).ToList();

			var duplicates = Properties.Select(a => a.IndexFieldName).GroupBy(x => x).Where(g => g.Count() > 1)
				.Select(g => g.Key)
				.ToList();

			if (duplicates.Count > 0)
			{
				throw new ApplicationException("Please review the performer configuration file. The following properties to extract are duplicated: " + String.Join(", ", duplicates));
			}

		}

		public List<Property<T>> Properties { get; private set; }

		public Dictionary<string, string> GetMetaData(T source)
		{
			return Properties.Where(p => p.Exists(source))
				.ToDictionary(p => p.IndexFieldName, p => p.GetValue(source));
		}
	}
}
