/*
 * Maps a review field name to its metadata alias and value format.
 */
namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public class CollectedFieldInfo
    {
        public string FieldName { get; set; }
        public string CollectionAlias { get; set; }
        public string Format { get; set; }
    }
}
