/*
 * One filtering rule read from XML: four optional wildcard patterns for source and target
 * performer names and configuration names, plus document conditions. IsMatch requires all four
 * patterns and then every condition to hold. Validate rejects a rule that constrains nothing and
 * validates each condition. MatchesPerformerRule turns a pattern with '*' into a case-insensitive
 * whole-string regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class ProcessingFilterRule
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("sourcePerformer")]
		public string SourcePerformer { get; set; }

		[XmlAttribute("sourcePerformerConfig")]
		public string SourcePerformerConfig { get; set; }

		[XmlAttribute("targetPerformer")]
		public string TargetPerformer { get; set; }

		[XmlAttribute("targetPerformerConfig")]
		public string TargetPerformerConfig { get; set; }

		[XmlElement(typeof(DocumentFilterCondition), ElementName = "DocumentCondition")]
		[XmlElement(typeof(DocumentFilterConditionGroup), ElementName = "ConditionGroup")]
		public List<DocumentFilterConditionBase> Conditions { get; set; }

		/// <summary>
		/// A null performer gives a null name, which only a blank or "*" pattern accepts.
		/// </summary>
		public bool IsMatch(IDocumentInfo documentInfo, DocumentMetaData metadata, PerformerData sourcePerformer, PerformerData targetPerformer)
		{
			// check performers
			if (!MatchesPerformerRule(SourcePerformer, sourcePerformer?.PerformerName) ||
				!MatchesPerformerRule(SourcePerformerConfig, sourcePerformer?.PerformerConfigurationName) ||
				!MatchesPerformerRule(TargetPerformer, targetPerformer?.PerformerName) ||
				!MatchesPerformerRule(TargetPerformerConfig, targetPerformer?.PerformerConfigurationName))
			{
				return false;
			}
			// if performers match we return true when there is no document conditions
			if (Conditions == null || !Conditions.Any())
			{
				return true;
			}
			// we have to return true only when all conditions are matched
			return Conditions.All(x => x.IsMatch(documentInfo, metadata));
		}

		public void Validate()
		{
			bool hasConditions = Conditions?.Any() ?? false;

			// True when at least one pattern is neither blank nor "*".
			bool hasPerformersRules = 
				!MatchesAnyValue(SourcePerformer) ||
				!MatchesAnyValue(SourcePerformerConfig) ||
				!MatchesAnyValue(TargetPerformer) ||
				!MatchesAnyValue(TargetPerformerConfig);

			if (!hasConditions && !hasPerformersRules)
			{
				throw new FilteringRuleException("Rule must have at least performer or document condition specified");
			}
			if (hasConditions)
			{
				// An exception from a condition's Validate leaves this method; the loader skips
				// the rule only for FilteringRuleException.
				Conditions.ForEach(x => x.Validate());
			}
		}

		private static bool MatchesPerformerRule(string ruleValue, string actualValue)
		{
			if (string.IsNullOrWhiteSpace(ruleValue) ||
				ruleValue == "*")
			{
				return true;
			}
			if (string.IsNullOrWhiteSpace(actualValue))
			{
				return false;
			}
			// " Mail* " trims to "Mail*", escapes to "Mail\*", becomes "Mail.*", and ^Mail.*$ then
			// matches "mailer" ignoring case; other regex characters stay literal.
			string ruleRegex = Regex.Escape(ruleValue.Trim()).Replace("\\*", ".*");
			bool result = Regex.IsMatch(actualValue, "^" + ruleRegex + "$", RegexOptions.IgnoreCase);
			return result;
		}

		private static bool MatchesAnyValue(string ruleValue)
		{
			return string.IsNullOrWhiteSpace(ruleValue) || ruleValue == "*";
		}
	}
}
