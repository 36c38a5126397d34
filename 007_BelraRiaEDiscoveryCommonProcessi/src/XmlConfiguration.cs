/*
 * Reads performer configurations from an XML file named by appending .xml to the performer
 * assembly path. A configuration element under configurations is chosen by its id attribute. Its
 * boolean attributes and settings element become a ConfigurationInfo, with the settings flattened
 * into a name-to-string dictionary. When the file does not exist, GetConfiguration falls back to
 * an empty configuration and GetConfigurations to a single Default entry with priority 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using log4net;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
  /// <summary>Reads performer configurations from XML files.</summary>
  public static class XmlConfiguration
  {
    private static readonly ILog log = LogManager.GetLogger(typeof(XmlConfiguration));

    public static ConfigurationInfo ReadConfigurationFile(string fileName, string configurationName)
    {
      return ReadConfigurationXml(XDocument.Load(fileName).Root, configurationName);
    }

    public static ConfigurationInfo ReadConfigurationXml(XElement confXml, string configurationName)
    {
      // Single throws when no configuration, or more than one, has the requested id; a
      // configuration without an id attribute throws NullReferenceException in the predicate.
      var configuration = confXml.Descendants("configurations")
                                 .Descendants("configuration")
                                 .Single(c => c.Attribute("id").Value == configurationName);

      // An absent attribute means false; a present one must be true or false in any letter case,
      // or bool.Parse throws.
      var onlyMetaData = configuration.Attribute("onlyMetaData") != null && bool.Parse(configuration.Attribute("onlyMetaData").Value);
      var isWebExposed = configuration.Attribute("webExposed") != null && bool.Parse(configuration.Attribute("webExposed").Value);

      return new ConfigurationInfo(ReadConfigurationSettings(configuration.Element("settings")), onlyMetaData, isWebExposed);
    }

    public static Dictionary<string, string> ReadConfigurationSettings(XElement settings)
    {
      var result = new Dictionary<string, string>();
      if (settings == null)
      {
        return result;
      }

      // Both loops add to one dictionary, so a repeated key, or a key equal to another child
      // element's name, makes Add throw ArgumentException.
      foreach (var setting in settings.Elements("setting"))
      {
        var key = setting.Attribute("key");
        if (key == null)
        {
          throw new Exception("Attribute key is missing");
        }

        var value = setting.Attribute("value");
        // A setting without a value attribute is stored with a null value.
        result.Add(key.Value, value?.Value);
      }

      foreach (var element in settings.Elements().Where(e => e.Name != "setting"))
      {
        var name = element.Name.ToString();
        string value;
        // With type="xml", the element's inner markup is kept as a string, so <a><b/></a> gives
        // "<b/>"; otherwise only its concatenated text is kept.
        if (element.GetAttributeValueOrDefault("type", string.Empty).ToLower().Trim() == "xml")
        {
          using (var reader = element.CreateReader())
          {
            reader.MoveToContent();
            value = reader.ReadInnerXml();
          }
        }
        else
        {
          value = element.Value;
        }

        result.Add(name, value);
      }

      return result;
    }

    public static ConfigurationInfo GetConfiguration(string assemblyLocation, string configurationName)
    {
      var configurationFile = assemblyLocation + ".xml";
      if (!File.Exists(configurationFile))
      {
        log.InfoFormat("Configuration {0} not found for performer {1}, missing file {2}", configurationName, assemblyLocation, configurationFile);
        return new ConfigurationInfo(new Dictionary<string, string>(), false, false);
      }

      log.DebugFormat("Reading configuration from file {0}, configuration name {1}", configurationFile, configurationName);
      try
      {
        return ReadConfigurationFile(configurationFile, configurationName);
      }
      catch (Exception ex)
      {
        log.ErrorFormat("Invalid configuration file for performer {0}, configuration name {1}, error {2}", assemblyLocation, configurationName, ex);
        // The exception is logged and rethrown unchanged, so callers still see the original one.
        throw;
      }
    }

    public static IEnumerable<PerformerConfigurationInfo> GetConfigurations(string assemblyLocation)
    {
      var configurationFile = assemblyLocation + ".xml";
      if (!File.Exists(configurationFile))
      {
        return new[] { new PerformerConfigurationInfo { ConfigurationName = "Default", Priority = "0" } };
      }

      // The file loads now, but the Select is deferred, so a missing id or bad onlyMetaData throws
      // only when the result is enumerated.
      return XDocument.Load(configurationFile)
                      .Descendants("configurations")
                      .Descendants("configuration")
                      .Select(c => new PerformerConfigurationInfo
                        {
                          ConfigurationName = c.Attribute("id").Value,
                          Priority = c.Attribute("priority") != null ? c.Attribute("priority").Value : "0",
                          OnlyMetaData = c.Attribute("onlyMetaData") != null && bool.Parse(c.Attribute("onlyMetaData").Value)
                        });
    }

    public class ConfigurationInfo
    {
      /// <summary>
      /// Its Settings is null, unlike the empty dictionary GetConfiguration returns for a missing
      /// file.
      /// </summary>
      public static readonly ConfigurationInfo EmptyConfiguration = new ConfigurationInfo(null, false, false);

      public ConfigurationInfo(Dictionary<string, string> settings, bool onlyMetaData, bool isWebExposed)
      {
        Settings = settings;
        OnlyMetaData = onlyMetaData;
        IsWebExposed = isWebExposed;
      }

      public Dictionary<string, string> Settings { get; }

      public bool OnlyMetaData { get; }

      public bool IsWebExposed { get; }
    }
  }
}
