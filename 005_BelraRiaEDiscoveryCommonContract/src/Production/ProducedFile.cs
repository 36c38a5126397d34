/*
 * One output file of a production, with its location, kind and sort order.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    public class ProducedFile
    {
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public ProducedFileType Type { get; set; }
        [DataMember]
        public int SortOrder { get; set; }

        public bool IsImage()
        {
            // True only for AsPicture, SinglePageImage and MultiPageImage; any other
            // ProducedFileType counts as non-image.
            return ProducedFileType.AsPicture == Type
                || ProducedFileType.SinglePageImage == Type
                || ProducedFileType.MultiPageImage == Type;
        }
    }
}
