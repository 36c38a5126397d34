namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represents a range of Bates numbers
    /// </summary>
    public class BatesFieldValue
    {
        /// <summary>
        /// Only the converters build this, from a BatesFieldValueDto, so callers receive it but
        /// never create it. The production info is null when the service sends none.
        /// </summary>
        internal BatesFieldValue(string batesStart, string batesEnd, ProductionBriefInfo productionInfo)
        {
            BatesStart = batesStart;
            BatesEnd = batesEnd;
            ProductionInfo = productionInfo;
        }

        /// <summary>
        /// Bates number of the first page in the document
        /// </summary>
        public string BatesStart
        {
            get;
            private set;
        }

        /// <summary>
        /// Bates number of the last page in the document
        /// </summary>
        public string BatesEnd
        {
            get;
            private set;
        }

        /// <summary>
        /// Brief information about the production where the bates number originates from
        /// </summary>
        public ProductionBriefInfo ProductionInfo
        {
            get;
            private set;
        }
    }
}
