/*
 * Deserializes the Rule list from an XML string and keeps only rules whose Validate passes. Blank
 * or unparsable input yields an empty, non-null list, with any parse error logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using log4net;

namespace BelraRia.EDiscovery.Common.Processing.Filtering
{
	public class ProcessingFilterRules
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(ActionProcessingFilter));

		[XmlElement(typeof(ProcessingFilterRule), ElementName = "Rule")]
		public List<ProcessingFilterRule> Rules { get; set; }

		public static ProcessingFilterRules LoadFromXml(string xmlSettings)
		{
			ProcessingFilterRules rules = new ProcessingFilterRules()
			{
				Rules = new List<ProcessingFilterRule>()
			};
			if (string.IsNullOrWhiteSpace(xmlSettings))
			{
				return rules;
			}
			StringReader reader = new StringReader(xmlSettings);
			var serializer = new XmlSerializer(typeof(ProcessingFilterRules));
			ProcessingFilterRules parsed = null;
			try
			{
				parsed = serializer.Deserialize(reader) as ProcessingFilterRules;
			}
			catch (Exception e)
			{
				Log.Error("Error during parsing xmlConfiguration of processing filter rules: " + e.Message);
			}
			if (parsed == null)
			{
				return rules;
			}
			// This count includes rules that validation may still drop.
			Log.Info($"Loaded {parsed.Rules.Count} processing filter rules");
			foreach (ProcessingFilterRule parsedRule in parsed.Rules)
			{
				try
				{
					parsedRule.Validate();
					rules.Rules.Add(parsedRule);
				}
				catch (FilteringRuleException e)
				{
					Log.Warn($"Rule {parsedRule.Name} will be skipped: " + e.Message);
				}
			}
			return rules;
		}
	}
}
