/*
 * Reads a wrapper XML document whose root holds a belraria/document element and extracts the file
 * name, the document guid, a map of lower-cased field ids to their text values, the attachment
 * guids and the parent document guid. Parse(string) loads the file and re-throws load and parse
 * failures as plain Exceptions naming the file, while Parse(XDocument) does the extraction. The
 * file name and document guid are required and throw when absent. Attachment and parent lookups
 * both go through ParseDocumentIds on the first field with id "emxdoc" or "emxmsg", and any
 * failure there yields an empty list or empty string instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace BelraRia.EDiscovery.Common.Tools.SydaDor
{
    /// <summary>
    /// Contains parsed data from zy *.xml (wrapper) file
    /// using standard/configured parsing rules.
    /// </summary>
    public class XmlWrapperData
    {
        /// <summary>
        /// Shared instance used when a document has no fields; it is only ever exposed wrapped in a
        /// ReadOnlyDictionary.
        /// </summary>
        private static Dictionary<string, string> empty = new Dictionary<string, string>();

        private XmlWrapperData(string fileName, ReadOnlyDictionary<string, string> fieldValues)
        {
            this.FileName = fileName;
            this.FieldValues = fieldValues;
        }

        public string FileName { get; set; }

        /// <summary>
        /// Key is a lower cased FIELD_ID
        /// </summary>
        public ReadOnlyDictionary<string, string> FieldValues { get; set; }

        public ReadOnlyCollection<string> AttachmentIds { get; private set; }

        public string ParentDocumentId { get; private set; }

        public string DocumentId { get; private set; }

        ///<summary>
        /// Converts XML wrapper file into XmlWrapperData object
        ///</summary>
        public static XmlWrapperData Parse(XDocument xdoc)
        {
            // The dictionary is created only when the first field is seen, so documents without
            // fields fall back to the shared empty one.
            var fieldValues = new Lazy<Dictionary<string, string>>();

            var fileNameNode = xdoc.XPathSelectElement("/belraria/document");
            if (fileNameNode == null)
            {
                // A missing document element throws without a message; when called through
                // Parse(string) it is wrapped with the file name.
                throw new ArgumentException();
            }

            var fileNameAttribute = fileNameNode.GetAttribute("name");
            // Both path and name attributes are required; GetAttribute throws
            // InvalidOperationException if either is missing.
            var fileName = Path.Combine(fileNameNode.GetAttribute("path").Value, fileNameAttribute.Value);

            var fieldElements = xdoc.XPathSelectElements("/belraria/document/fields/field");

            foreach (var fieldNode in fieldElements)
            {
                // Ids are lower-cased, so "Subject" is stored as "subject"; when ids repeat, the
                // last field's value wins.
                fieldValues.Value[fieldNode.GetAttribute("id").Value.ToLowerInvariant()] = fieldNode.Value;
            }

            var wrapper = new XmlWrapperData(fileName, new ReadOnlyDictionary<string, string>(fieldValues.IsValueCreated ? fieldValues.Value : empty))
            {
                AttachmentIds = GetAttachments(xdoc),
                ParentDocumentId = GetParentDocumentId(xdoc),
                DocumentId = fileNameNode.GetAttribute("guid").Value
            };

            return wrapper;
        }

        /// <summary>
        /// Loading and parsing are wrapped separately so the message tells whether the file could
        /// not be read as XML or did not have the expected structure.
        /// </summary>
        public static XmlWrapperData Parse(string file)
        {
            XDocument xmlDocument = null;
            try
            {
                xmlDocument = XDocument.Load(file);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to load XML wrapper file: " + file, e);
            }

            try
            {
                return Parse(xmlDocument);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to parse XML wrapper file: " + file, e);
            }
        }
        
        /// <summary>
        /// Any failure while reading attachment ids, such as a document element lacking its guid
        /// attribute, gives an empty collection.
        /// </summary>
        private static ReadOnlyCollection<string> GetAttachments(XDocument xmlDocument)
        {
            try
            {
                return new ReadOnlyCollection<string>(ParseAttachmentsIds(xmlDocument));
            }
            catch (Exception)
            {
                return new ReadOnlyCollection<string>(new List<string>());
            }
        }

        private static string GetParentDocumentId(XDocument xmlDocument)
        {
            try
            {
                return ParseParentDocumentId(xmlDocument);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private static string ParseParentDocumentId(XDocument xmlDocument)
        {
            // Parent lookup allows a single direct document child; if the field lists several
            // documents, SingleOrDefault throws and GetParentDocumentId turns that into an empty
            // string.
            return ParseDocumentIds(xmlDocument, "emxmsg", true).SingleOrDefault() ?? string.Empty;
        }

        private static IList<string> ParseAttachmentsIds(XDocument xmlDocument)
        {
            return ParseDocumentIds(xmlDocument, "emxdoc", false);
        }
        
        /// <summary>
        /// Only the first field whose id equals nodeName is examined; later matching fields are
        /// ignored.
        /// </summary>
        private static IList<string> ParseDocumentIds(XDocument xmlDocument, string nodeName, bool allowSingleDocumentNode)
        {
            // The path starts from whatever the root element is and does not check its name,
            // unlike the XPath used for the file name.
            var documentNodes = from el in xmlDocument.Root.Elements("document").Elements("fields").Elements("field")
                                where (string)el.Attribute("id") == nodeName
                                select el;

            var documentList = new List<string>();
            using (IEnumerator<XElement> emxdocNodes = documentNodes.GetEnumerator())
            {
                if (!emxdocNodes.MoveNext())
                {
                    return documentList;
                }

                XElement emxdocNode = emxdocNodes.Current;
                if (emxdocNode == null)
                {
                    return documentList;
                }

                // For the parent case, a document element directly inside the field takes priority
                // over any documents/document list.
                if (allowSingleDocumentNode)
                {
                    var documentNode = emxdocNode.Element("document");
                    if (documentNode != null)
                    {
                        documentList.Add(documentNode.GetAttribute("guid").Value);
                        return documentList;
                    }
                }

                // Attachment guids come from each documents/document child; an absent list gives
                // an empty result.
                foreach (var node in emxdocNode.Elements("documents").Elements("document"))
                {
                    documentList.Add(node.GetAttribute("guid").Value);
                }

                return documentList;

            }
        }
    }
}
