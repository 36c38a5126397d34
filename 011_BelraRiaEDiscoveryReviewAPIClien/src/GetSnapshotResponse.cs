namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represents a result of a snapshot request
    /// </summary>
    public class GetSnapshotResponse
    {
        /// <summary>
        /// Gets or sets Snapshot id
        /// </summary>
        public long SnapshotId { get; set; }
    }
}
