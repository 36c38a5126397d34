/*
 * Reads typed settings from the running process's appSettings section, and separately parses the
 * appSettings of any config file on disk into a case-insensitive dictionary. Derived classes call
 * GetFromConfigOrDefault or GetFromConfigOrThrow. Both convert the raw string through
 * ConvertHelper and, when RefreshBeforeReading is on, reload the section first so edits to the
 * file are seen.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
	public abstract class ConfigSettingsReader
	{
		private readonly bool refreshBeforeReading;

		protected ConfigSettingsReader()
		{
			// The field is still false during this call, so this first lookup never refreshes; the
			// flag governs only later reads.
			this.refreshBeforeReading = this.GetFromConfigOrDefault("RefreshBeforeReading", false);
		}

		protected T GetFromConfigOrDefault<T>(string settingName, T defaultT)
		{
			if (this.refreshBeforeReading)
			{
				ConfigurationManager.RefreshSection("appSettings");
			}

			var settingValue = ConfigurationManager.AppSettings[settingName];

			// Only a missing key yields the default; a present value, even an empty string, is
			// still converted.
			return settingValue == null ? defaultT : ConvertHelper.ChangeTypeOrThrow<T>(settingName, settingValue);
		}

		protected T GetFromConfigOrThrow<T>(string settingName)
		{
			if (this.refreshBeforeReading)
			{
				ConfigurationManager.RefreshSection("appSettings");
			}

			var settingValue = ConfigurationManager.AppSettings[settingName];

			if (settingValue == null)
			{
				throw new ArgumentNullException(settingName);
			}

			return ConvertHelper.ChangeTypeOrThrow<T>(settingName, settingValue);
		}

		public static Dictionary<string, string> ReadConfigurationFile(string appName, string fileName)
		{
			return ReadConfigurationFile(appName, fileName, SetValueFromAttribute);
		}

		public static Dictionary<string, string> ReadConfigurationFile(string appName, string fileName, Action<Dictionary<string, string>, XElement> setValueFunc)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException($"Can't find {appName} settings; File is missing: {fileName}");
			}

			var configDocument = XDocument.Load(fileName);
			// Single throws unless exactly one appSettings element exists anywhere in the
			// document.
			var appSettingsAdd = configDocument.Descendants("appSettings").Single().Elements("add").ToList();
			// Because SetValueFromAttribute assigns through the indexer, a repeated key in any
			// casing keeps its last value.
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var addElement in appSettingsAdd)
			{
				setValueFunc(result, addElement);
			}

			return result;
		}

		private static void SetValueFromAttribute(Dictionary<string, string> result, XElement addElement)
		{
			result[addElement.Attribute("key").Value] = addElement.Attribute("value").Value;
		}
	}
}
