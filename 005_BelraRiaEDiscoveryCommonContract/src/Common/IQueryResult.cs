namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    /// <summary>
    /// Common properties of a query result and of a page of it.
    /// </summary>
    public interface IQueryResult
    {
        /// <summary>
        /// Gets or sets the total count of available records.
        /// </summary>
        long? TotalCount { get; set; }

        /// <summary>
        /// Gets or sets the total count of available pages.
        /// </summary>
        long? TotalPageCount { get; set; }
    }
}
