/*
 * Converts MatterSettingsDto to and from a flat list of Setting elements with Name and Value
 * attributes. SerializeToXml turns each of the nine properties into a name/text pair, joining
 * arrays with '|' and writing bools with ToString, and puts them under a Settings root.
 * ParseFromXml reads each name back through GetSetting and reverses those conversions. Four
 * settings are required when parsing; the other five fall back to defaults when absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;

using StringExtensions = BelraRia.EDiscovery.Common.Tools.Extensions.StringExtensions;

namespace BelraRia.EDiscovery.Common.Processing
{

    public static class MatterSettings
    {
        public static string SerializeToXml(this Contracts.Processing.MatterSettingsDto matterSettings)
        {
            var settings = GetSettingsEnumeration(matterSettings);
            return SerializeSettingsToXml(settings);
        }

        public static Contracts.Processing.MatterSettingsDto ParseFromXml(string xmlSettings)
        {
            // A blank string is rejected before XElement.Parse; malformed XML still throws from
            // the parser.
            Guard.Assert(!string.IsNullOrWhiteSpace(xmlSettings), "Matter Settings is empty");
            var xmlDoc = XElement.Parse(xmlSettings);

            // Settings read without a default throw InvalidOperationException when missing;
            // bool.Parse accepts the True/False text that bool.ToString writes, and the fallback
            // is false.ToString().
            var settings = new Contracts.Processing.MatterSettingsDto
            {
                SourcePathPathSeparator = GetSetting(xmlDoc, "SourcePathPathSeparator"),
                InheritedMetadataFields = GetSetting(xmlDoc, "InheritedMetadataFields").SplitRemoveEmpty("|").ToArray(),
                SourcePathDirectorySeparator = GetSetting(xmlDoc, "SourcePathDirectorySeparator"),
                SourcePathField = GetSetting(xmlDoc, "SourcePathField"),
                MetadataExtraProperties = ExtraSettings.Parse(GetSetting(xmlDoc, "MetadataExtraProperties", string.Empty)),
                NsrlMatchingEnabled = bool.Parse(GetSetting(xmlDoc, "NsrlMatchingEnabled", false.ToString())),
                DocumentViewerVersion = GetSetting(xmlDoc, "DocumentViewerVersion", string.Empty),
                ProcessorsToDeduplicate = GetSetting(xmlDoc, "ProcessorsToDeduplicate", string.Empty).SplitRemoveEmpty("|").ToArray(),
                IgnoreDuplicatesProducedByProcessors = bool.Parse(GetSetting(xmlDoc, "IgnoreDuplicatesProducedByProcessors", false.ToString())),
            };

            return settings;
        }

        /// <summary>
        /// Returns the Value attribute of the Setting whose Name equals settingName and that has a
        /// Value attribute. A null defaultValue marks the setting as required, so its absence
        /// throws InvalidOperationException. Any non-null default, even an empty one, is returned
        /// instead.
        /// </summary>
        private static string GetSetting(XElement xmlDoc, string settingName, string defaultValue = null)
        {
            var settingValue = xmlDoc.XPathSelectElement("/Setting[@Name='" + settingName + "'][@Value]");
            if (settingValue == null)
            {
                if (defaultValue == null)
                {
                    throw new InvalidOperationException("Can't find setting Name=" + settingName + " with attribute 'Value'");
                }

                return defaultValue;
            }

            return settingValue.GetAttributeValue("Value");
        }

        /// <summary>
        /// Keys come from nameof and must match the literal names ParseFromXml looks up; renaming a
        /// DTO property changes the written key but not the parsed one.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetSettingsEnumeration(Contracts.Processing.MatterSettingsDto matterSettings)
        {
            yield return new KeyValuePair<string, string>(nameof(matterSettings.SourcePathDirectorySeparator), matterSettings.SourcePathDirectorySeparator);
            yield return new KeyValuePair<string, string>(nameof(matterSettings.SourcePathField), matterSettings.SourcePathField);
            yield return new KeyValuePair<string, string>(nameof(matterSettings.SourcePathPathSeparator), matterSettings.SourcePathPathSeparator);
            yield return new KeyValuePair<string, string>(nameof(matterSettings.InheritedMetadataFields), matterSettings.InheritedMetadataFields.StringJoin("|"));
            yield return new KeyValuePair<string, string>(nameof(matterSettings.MetadataExtraProperties), ExtraSettings.Stringify(matterSettings.MetadataExtraProperties));
            yield return new KeyValuePair<string, string>(nameof(matterSettings.NsrlMatchingEnabled), matterSettings.NsrlMatchingEnabled.ToString());
            yield return new KeyValuePair<string, string>(nameof(matterSettings.DocumentViewerVersion), matterSettings.DocumentViewerVersion);
            yield return new KeyValuePair<string, string>(nameof(matterSettings.ProcessorsToDeduplicate), matterSettings.ProcessorsToDeduplicate.StringJoin("|"));
            yield return new KeyValuePair<string, string>(nameof(matterSettings.IgnoreDuplicatesProducedByProcessors), matterSettings.IgnoreDuplicatesProducedByProcessors.ToString());
        }

        /// <summary>
        /// Each value goes into an XAttribute, which does not accept null, so every text the
        /// enumeration yields must be non-null.
        /// </summary>
        private static string SerializeSettingsToXml(IEnumerable<KeyValuePair<string, string>> settings)
        {
            var settingsElement = new XElement("Settings");

            foreach (var setting in settings)
            {
                var settingElement = new XElement("Setting",
                  new XAttribute("Name", setting.Key),
                  new XAttribute("Value", setting.Value));
                settingsElement.Add(settingElement);
            }

            // XElement.ToString gives indented XML of the Settings root without an XML
            // declaration.
            var result = settingsElement.ToString();
            return result;
        }
    }
}
