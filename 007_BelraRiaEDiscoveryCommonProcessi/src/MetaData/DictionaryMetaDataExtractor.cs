/*
 * Builds metadata extractors over string-keyed dictionaries, where each configured property reads
 * the entry whose key equals its Name attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
	public class DictionaryMetaDataExtractor<T> : MetaDataExtractor<Dictionary<string, T>>
	{
		protected DictionaryMetaDataExtractor(String extractedProperties, Func<XElement, Property<Dictionary<string, T>>> propertyCreator)
			: base(extractedProperties, propertyCreator)
		{
		}

		public static IMetaDataExtractor<Dictionary<string, T>> CreateMetaDataExtractor(string extractedProperties)
		{
			// The constructor is protected, so this factory is the entry point; it turns each kept
			// XML element into a DictionaryProperty.
			return new DictionaryMetaDataExtractor<T>(extractedProperties, p => new DictionaryProperty<T>(p));
		}
	}

	public class DictionaryProperty<T> : Property<Dictionary<string, T>>
	{
		public DictionaryProperty(XElement property)
			: base(property)
		{
		}

		/// <summary>
		/// A missing key yields null, so the field is left out.
		/// </summary>
		public override string GetValue(Dictionary<string, T> source)
		{
			T value = default(T);
			if (!source.TryGetValue(Name, out value))
				return null;
			// A present entry goes through the shared formatter, so a null entry or a DateTime at
			// MinValue or MaxValue also yields null.
			return GetStringValue(value);
		}
	}
}
