using System.Collections.Generic;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// The value of the queries setting: the queries run on every chosen matter.
    /// </summary>
    public class QueryList
    {
        public List<Query> Queries { get; set; }

        public static QueryList CreateFromXml(string xml)
        {
            return XmlSettingSerializer.FromXml<QueryList>(xml);
        }

        public static string ToXml(QueryList list)
        {
            return XmlSettingSerializer.ToXml(list);
        }
    }
}
