// Stands in for the review server's case store: the matters with their fields, documents, families
// and saved queries, loaded from Matters.xml in the data folder given on the command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Xml.Linq;
using BelraRia.EDiscovery.Review.API.Contracts.V1;

namespace LegalReviewServer
{
    /// <summary>
    /// One field of a matter. Type tells how its values are sent (string, long, int, bool, date,
    /// bytes, bates, views); Role names the WellKnownFieldsDto property it plays, if any.
    /// </summary>
    internal class FieldDef
    {
        public string Name;
        public string IndexName;
        public string Type;
        public string Role;
    }

    /// <summary>
    /// A document of a matter, or a relative the data only names as a parent (a missing one).
    /// </summary>
    internal class DocNode
    {
        public long Id;
        public DocNode Parent;
        public readonly List<DocNode> Children = new List<DocNode>();
        public XElement Element;
        public bool Hidden;

        /// <summary>
        /// Position in the matter's family order: families together, each root first, then its
        /// descendants depth first in data order.
        /// </summary>
        public int Order;

        public bool IsMissing => Element == null;
        public DocNode Root => Parent == null ? this : Parent.Root;
        public IEnumerable<DocNode> Descendants => Children.SelectMany(c => new[] { c }.Concat(c.Descendants));
    }

    internal class SavedQuery
    {
        public Guid Id;
        public string Text;
        public bool IsSaved;
        public string Name;
        public DateTime? Timestamp;
    }

    internal class Matter
    {
        public long Id;
        public string Name;
        public string DataFolder;
        public List<FieldDef> Fields;
        public List<DocNode> Documents;
        public List<SavedQuery> Queries;

        public FieldDef FindField(string name)
        {
            return Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public FieldDef FieldWithRole(string role)
        {
            return Fields.FirstOrDefault(f => f.Role == role);
        }

        /// <summary>
        /// The value of a field as the client's converters expect it: typed scalars, a lone value or
        /// an array when the document holds several, views always as an array. Virtual rows carry
        /// only their place in the family.
        /// </summary>
        public object Value(FieldDef field, DocNode doc)
        {
            switch (field.Role)
            {
                case "Id":
                    return doc.Id;
                case "Parent":
                    return doc.Parent?.Id;
                case "Family":
                    return doc.Root.Id;
            }
            if (doc.IsMissing || doc.Hidden)
            {
                return null;
            }
            object[] values = doc.Element.Elements(field.Name).Select(e => Typed(field, e)).ToArray();
            if (field.Type == "views")
            {
                return values.Cast<ProductionDocumentInfoFieldValueDto>().ToArray();
            }
            if (values.Length < 2)
            {
                return values.FirstOrDefault();
            }
            return field.Type == "bates" ? values.Cast<BatesFieldValueDto>().ToArray() : (object)values;
        }

        private object Typed(FieldDef field, XElement e)
        {
            object value;
            switch (field.Type)
            {
                case "long":
                    value = long.Parse(e.Value, CultureInfo.InvariantCulture);
                    break;
                case "int":
                    value = int.Parse(e.Value, CultureInfo.InvariantCulture);
                    break;
                case "bool":
                    value = bool.Parse(e.Value);
                    break;
                case "date":
                    value = DateTime.Parse(e.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    break;
                case "bytes":
                    value = SoapHexBinary.Parse(e.Value).Value;
                    break;
                case "bates":
                    value = new BatesFieldValueDto((string)e.Attribute("start"), (string)e.Attribute("end"), e.Attribute("production") == null ? null
                        : new ProductionBriefInfoDto((string)e.Attribute("production"), (long)e.Attribute("productionId"),
                            (ReviewProductionStateDto)Enum.Parse(typeof(ReviewProductionStateDto), (string)e.Attribute("state"))));
                    break;
                case "views":
                    value = new ProductionDocumentInfoFieldValueDto(FullPath((string)e.Attribute("file")), (string)e.Attribute("mime"));
                    break;
                default:
                    value = e.Value;
                    break;
            }
            // A value with a group travels wrapped, as the service sends grouped values.
            return e.Attribute("group") == null ? value : new FieldValueInfoDto(value, (string)e.Attribute("group"));
        }

        /// <summary>
        /// The texts a query term is matched against: the value as written in the data and each of
        /// its attributes (Bates numbers, a view's mime type and file).
        /// </summary>
        public IEnumerable<string> Texts(FieldDef field, DocNode doc)
        {
            if (field.Role == "Id" || field.Role == "Parent" || field.Role == "Family")
            {
                object value = Value(field, doc);
                return value == null ? Enumerable.Empty<string>() : new[] { value.ToString() };
            }
            return doc.Element.Elements(field.Name)
                .SelectMany(e => new[] { e.Value }.Concat(e.Attributes().Select(a => a.Value)))
                .Where(s => s.Length > 0);
        }

        /// <summary>
        /// The text of the document's view files, for terms without a field.
        /// </summary>
        public string FullText(DocNode doc)
        {
            return string.Join("\n", ViewElements(doc).Select(e => File.ReadAllText(FullPath((string)e.Attribute("file")))));
        }

        /// <summary>
        /// The file of a view of a document that can be downloaded, or null.
        /// </summary>
        public string ViewFile(long docId, int view)
        {
            DocNode doc = Documents.FirstOrDefault(d => d.Id == docId && !d.IsMissing && !d.Hidden);
            XElement element = doc == null ? null : ViewElements(doc).ElementAtOrDefault(view);
            return element == null ? null : FullPath((string)element.Attribute("file"));
        }

        public IEnumerable<XElement> ViewElements(DocNode doc)
        {
            FieldDef views = FieldWithRole("MimeTypeAndPath");
            return views == null ? Enumerable.Empty<XElement>() : doc.Element.Elements(views.Name);
        }

        private string FullPath(string file)
        {
            return Path.GetFullPath(Path.Combine(DataFolder, file));
        }
    }

    internal static class ReviewData
    {
        public static List<Matter> Load(string dataFolder)
        {
            XDocument xml = XDocument.Load(Path.Combine(dataFolder, "Matters.xml"));
            return xml.Root.Elements("matter").Select(m => new Matter
            {
                Id = (long)m.Attribute("id"),
                Name = (string)m.Attribute("name"),
                DataFolder = dataFolder,
                Fields = m.Elements("field").Select(f => new FieldDef
                {
                    Name = (string)f.Attribute("name"),
                    IndexName = (string)f.Attribute("index") ?? (string)f.Attribute("name"),
                    Type = (string)f.Attribute("type") ?? "string",
                    Role = (string)f.Attribute("role")
                }).ToList(),
                Documents = LoadFamilies(m.Elements("document")),
                Queries = m.Elements("query").Select(q => new SavedQuery
                {
                    Id = (Guid)q.Attribute("id"),
                    Text = q.Value,
                    IsSaved = q.Attribute("savedName") != null,
                    Name = (string)q.Attribute("savedName"),
                    Timestamp = (DateTime?)q.Attribute("timestamp")
                }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Links each document to its parent (a parent id the data lacks becomes a missing node) and
        /// lists all nodes in family order.
        /// </summary>
        private static List<DocNode> LoadFamilies(IEnumerable<XElement> documents)
        {
            var byId = new Dictionary<long, DocNode>();
            Func<long, DocNode> node = id => byId.TryGetValue(id, out DocNode n) ? n : byId[id] = new DocNode { Id = id };
            var inDataOrder = new List<DocNode>();
            foreach (XElement d in documents)
            {
                DocNode doc = node((long)d.Attribute("id"));
                doc.Element = d;
                doc.Hidden = (bool?)d.Attribute("hidden") ?? false;
                if (d.Attribute("parent") != null)
                {
                    doc.Parent = node((long)d.Attribute("parent"));
                    doc.Parent.Children.Add(doc);
                }
                inDataOrder.Add(doc);
            }
            List<DocNode> ordered = inDataOrder.Select(d => d.Root).Distinct()
                .SelectMany(root => new[] { root }.Concat(root.Descendants)).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                ordered[i].Order = i;
            }
            return ordered;
        }
    }
}
