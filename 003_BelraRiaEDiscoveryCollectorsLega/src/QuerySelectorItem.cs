/*
 * Holds one offered query with its server, matter, link, saved name and timestamp. Serialize and
 * Deserialize turn it into an XML string and back through XmlSettingSerializer, so each item can
 * be passed to the editor as a string value.
 */
using System;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// A query offered for a matter of a review server, passed to the editor as one possible value.
    /// </summary>
    public class QuerySelectorItem
    {
        /// <summary>
        /// Lets XmlSerializer create an empty item before it fills the properties.
        /// </summary>
        private QuerySelectorItem()
        {
        }

        public QuerySelectorItem(string sourceUri, string matterName, string query, string queryUri, bool isSaved, string savedName, DateTime? timestamp)
        {
            SourceUri = sourceUri;
            MatterName = matterName;
            Query = query;
            QueryUri = queryUri;
            IsSaved = isSaved;
            SavedName = savedName;
            QueryTimeStamp = timestamp;
        }

        /// <summary>
        /// The setters stay public because XmlSerializer reads and writes only public read-write
        /// properties.
        /// </summary>
        public string SourceUri { get; set; }

        public string MatterName { get; set; }

        public string Query { get; set; }

        public string QueryUri { get; set; }

        public bool IsSaved { get; set; }

        public string SavedName { get; set; }

        public DateTime? QueryTimeStamp { get; set; }

        public string Serialize()
        {
            return XmlSettingSerializer.ToXml(this);
        }

        /// <summary>
        /// Expects the XML that Serialize writes, whose root element is named after the type.
        /// </summary>
        public static QuerySelectorItem Deserialize(string xml)
        {
            return XmlSettingSerializer.FromXml<QuerySelectorItem>(xml);
        }
    }
}
