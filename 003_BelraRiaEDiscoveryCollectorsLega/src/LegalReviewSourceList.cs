using System.Collections.Generic;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// The value of the sources setting: the review servers and the matters chosen on each.
    /// </summary>
    public class LegalReviewSourceList
    {
        public List<LegalReviewSource> Items { get; set; }

        public static LegalReviewSourceList CreateFromXml(string xml)
        {
            return XmlSettingSerializer.FromXml<LegalReviewSourceList>(xml);
        }

        public static string ToXml(LegalReviewSourceList list)
        {
            return XmlSettingSerializer.ToXml(list);
        }
    }
}
