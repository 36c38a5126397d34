/*
 * Base of the production task chain, holding totals for TIFF files and for native, text and dummy
 * documents. These totals are int, while TaskInfoDto's produced counts are long.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    [TypeScriptInterface]
    public class TaskStatisticsDto
    {
        [DataMember]
        public int TotalNumberTiffFiles { get; set; }

        [DataMember]
        public int TotalNativeDocuments { get; set; }

        [DataMember]
        public int TotalTextDocuments { get; set; }

        [DataMember]
        public int TotalDummyDocuments { get; set; }
    }
}
