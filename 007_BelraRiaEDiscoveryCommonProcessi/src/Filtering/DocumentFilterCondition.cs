/*
 * Evaluates one leaf condition of a filter rule against a document. The value is read either from
 * a fixed set of document properties or from metadata by name, then compared with the configured
 * value according to the condition type. Text comparisons use the invariant culture and ignore
 * case unless the case-sensitive flag is set. Ordering comparisons parse both sides as doubles.
 * The abstract base lets single conditions and groups nest and be evaluated through the same
 * IsMatch and Validate calls.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using BelraRia.EDiscovery.Common.Tools.Extensions;
using System.Text.RegularExpressions;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class DocumentFilterCondition : DocumentFilterConditionBase
	{
		[XmlAttribute("type")]
		public FilterConditionType Type { get; set; }

		[XmlAttribute("value")]
		public string Value { get; set; }

		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("source")]
		public FilterConditionValueSource Source { get; set; }

		[XmlAttribute("caseSensitive")]
		public bool CaseSensitive { get; set; }

		public override bool IsMatch(IDocumentInfo documentInfo, DocumentMetaData metadata)
		{
			var currentValue = GetCurrentValue(documentInfo, metadata);
			// Equals, NotEqual, Contains and NotContains share this comparison, while Regex maps
			// the same flag to IgnoreCase.
			var comparisonType = CaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;

			switch (Type)
			{
				case FilterConditionType.Equals:
					// A missing document value is null, so Equals matches it only when Value is
					// also null, and NotEqual is true for it whenever Value is set.
					return string.Equals(Value, currentValue, comparisonType);

				case FilterConditionType.NotEqual:
					return !string.Equals(Value, currentValue, comparisonType);

				case FilterConditionType.LessThan:
				case FilterConditionType.GreaterThan:
				case FilterConditionType.LessThanEqual:
				case FilterConditionType.GreaterThanEqual:
					return CheckNumericCondition(currentValue);

				case FilterConditionType.Exists:
					return currentValue != null;

				case FilterConditionType.NotExists:
					return currentValue == null;

				case FilterConditionType.Contains:
					// For a missing value the null-conditional gives null, and null >= 0 is false,
					// so Contains is false and NotContains below is true.
					return currentValue?.IndexOf(Value, comparisonType) >= 0;

				case FilterConditionType.NotContains:
					return !(currentValue?.IndexOf(Value, comparisonType) >= 0);

				case FilterConditionType.Regex:
					// An empty or missing value never matches, whatever the pattern.
					return !string.IsNullOrEmpty(currentValue) && Regex.IsMatch(currentValue, Value, CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);

				default:
					throw new ArgumentOutOfRangeException($"Unknown document condition type: {Type}");
			}
		}

		private bool CheckNumericCondition(string documentValue)
		{
			// A rule value that is not a number is a configuration error and throws rather than
			// returning false. Parsing uses the invariant culture.
			if (!double.TryParse(Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var ruleValue))
			{
				throw new ArgumentException($"Rule value {Value} could not be converted to double");
			}

			// A missing or non-numeric document value makes every ordering condition false. For
			// example, "1,024" parses as 1024 under AllowThousands, so GreaterThan with Value
			// "1000" is true.
			if (string.IsNullOrEmpty(documentValue) || !double.TryParse(documentValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var docValue))
			{
				return false;
			}

			switch (Type)
			{
				case FilterConditionType.LessThan:
					return docValue < ruleValue;

				case FilterConditionType.GreaterThan:
					return docValue > ruleValue;

				case FilterConditionType.LessThanEqual:
					return docValue <= ruleValue;

				case FilterConditionType.GreaterThanEqual:
					return docValue >= ruleValue;

				default:
					throw new ArgumentOutOfRangeException($"Unknown numeric condition type: {Type}");
			}
		}

		private string GetCurrentValue(IDocumentInfo documentInfo, DocumentMetaData metadata)
		{
			switch (Source)
			{
				case FilterConditionValueSource.Property:
					return GetPropertyValue(documentInfo);
				case FilterConditionValueSource.Metadata:
					return GetMetadataValue(metadata);
				default:
					throw new ArgumentOutOfRangeException($"Unknown condition data source: {Source}");
			}
		}

		private string GetMetadataValue(DocumentMetaData metadata)
		{
			// Sections are searched in list order with the common set last, so a name found in a
			// section hides the same name in the common set. A null result means not found, which
			// Exists and NotExists rely on.
			var propSets = metadata.SectionList.Append(metadata.Common);

			foreach (var propSet in propSets)
			{
				if (propSet.TryGetValue(Name, out var value))
				{
					return value;
				}
			}

			return null;
		}

		private string GetPropertyValue(IDocumentInfo documentInfo)
		{
			switch (Name)
			{
				case nameof(IDocumentInfo.Extension):
					return documentInfo.Extension;
				case nameof(IDocumentInfo.MimeType):
					return documentInfo.MimeType;
				case nameof(IDocumentInfo.Size):
					// Size is the only non-string property here and is turned into text so numeric
					// conditions can parse it back.
					return documentInfo.Size.ToString();
				case nameof(IDocumentInfo.PerformerOutputPinName):
					return documentInfo.PerformerOutputPinName;
				default:
					throw new ArgumentOutOfRangeException($"Document property {Name} is not supported");
			}
		}

		public override void Validate()
		{
			// Only the presence of Name is checked; an unsupported property name or an unparsable
			// numeric Value throws later, when IsMatch runs.
			if (string.IsNullOrEmpty(Name))
			{
				throw new FilteringRuleException("Property Name must be specified");
			}
		}
	}

	public abstract class DocumentFilterConditionBase : IDocumentFilterCondition
	{
		public abstract bool IsMatch(IDocumentInfo documentInfo, DocumentMetaData metadata);
		public abstract void Validate();
	}
}
