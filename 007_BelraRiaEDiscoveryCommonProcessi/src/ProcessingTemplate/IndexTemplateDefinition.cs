/*
 * Parses a template XML document into named index templates, inherited metadata field names and
 * extra metadata settings, and writes them back into a new document rooted at Template.
 * ParseFromXml collects IndexTemplate elements found at any depth and keys them by their
 * indexerName attribute. It also reads the optional InheritedMetadataFields and
 * MetadataExtraProperties elements. SerializeToXml emits those two elements first and the stored
 * template elements after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Tools;
using BelraRia.EDiscovery.Common.Tools.Extensions;

namespace BelraRia.EDiscovery.Common.Processing.ProcessingTemplate
{
  public class IndexTemplateDefinition
  {
    public string[] MetadataFields { get; set; }
    public Dictionary<string, XElement> IndexTemplates { get; set; }

    public Dictionary<ExtraSettingsEnum, string> MetadataExtraProperties { get; set; }

    public static IndexTemplateDefinition ParseFromXml(XDocument xmlTemplate)
    {
      var templateDefinition = new IndexTemplateDefinition();

      var xIndexTemplates = xmlTemplate.XPathSelectElements("//IndexTemplate").ToArray();
      if (!xIndexTemplates.Any())
      {
        throw new Exception("Can not find any templates.");
      }

      // All templates are checked before the dictionary is built, so a missing name raises this
      // message rather than a null dereference inside ToDictionary.
      foreach (var xIndexTemplate in xIndexTemplates)
      {
        if (xIndexTemplate.GetAttribute("indexerName") == null)
        {
          throw new Exception("Required attribute 'indexerName' is missing.");
        }
      }

      // Two templates with the same indexerName make ToDictionary throw ArgumentException.
      templateDefinition.IndexTemplates = xIndexTemplates.ToDictionary(x => x.GetAttribute("indexerName").Value, x => x);

      var xMetadataFields = xmlTemplate.XPathSelectElement("//InheritedMetadataFields");

      // A missing element yields an empty array rather than null.
      templateDefinition.MetadataFields = xMetadataFields != null ? xMetadataFields.Value.SplitRemoveEmpty("|").ToArray() : new string[0];

      var xMetadataExtraProperties = xmlTemplate.XPathSelectElement("//MetadataExtraProperties");
      templateDefinition.MetadataExtraProperties = xMetadataExtraProperties != null ? ExtraSettings.Parse(xMetadataExtraProperties.Value) : null;
      return templateDefinition;
    }

    /// <summary>Serializes to XML.</summary>
    public XDocument SerializeToXml()
    {
      var xDoc = new XDocument();
      var docRoot = new XElement("Template");
      xDoc.Add(docRoot);

      // Written with the same pipe separator that parsing splits on; MetadataExtraProperties is
      // written only when set, as parsing leaves it null when absent.
      docRoot.Add(new XElement("InheritedMetadataFields", MetadataFields.StringJoin("|")));
      if (MetadataExtraProperties != null)
      {
        docRoot.Add(new XElement("MetadataExtraProperties", MetadataExtraProperties.Stringify()));
      }

      // ReSharper disable once AssignNullToNotNullAttribute
      IndexTemplates.ForEach(i => docRoot.Add(i.Value));
      return xDoc;
    }
  }
}
