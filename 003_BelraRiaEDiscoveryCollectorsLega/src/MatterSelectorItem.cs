namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// A matter offered by a review server, passed to the editor as one possible value.
    /// </summary>
    public class MatterSelectorItem
    {
        private MatterSelectorItem()
        {
        }

        public MatterSelectorItem(long matterId, string matterName)
        {
            MatterId = matterId;
            NatterName = matterName;
        }

        public long MatterId { get; set; }

        public string NatterName { get; set; }

        public string Serialize()
        {
            return XmlSettingSerializer.ToXml(this);
        }

        public static MatterSelectorItem Deserialize(string xml)
        {
            return XmlSettingSerializer.FromXml<MatterSelectorItem>(xml);
        }
    }
}
