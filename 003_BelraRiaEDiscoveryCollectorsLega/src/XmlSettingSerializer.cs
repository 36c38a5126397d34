/*
 * Turns setting values into XML strings and back with XmlSerializer; the list and item types call
 * ToXml and FromXml so their values round-trip as plain text.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// The XML form of the setting values: XmlSerializer's, without declaration or namespaces.
    /// </summary>
    internal static class XmlSettingSerializer
    {
        public static string ToXml<T>(T value)
        {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from declaring
            // its default xsi and xsd namespaces on the root.
            namespaces.Add(string.Empty, string.Empty);
            using (var text = new StringWriter())
            {
                // The writer is disposed before the text is read, which flushes its buffered
                // output into the StringWriter.
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, value, namespaces);
                }

                return text.ToString();
            }
        }

        public static T FromXml<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                // Throws when the XML does not describe a T.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
