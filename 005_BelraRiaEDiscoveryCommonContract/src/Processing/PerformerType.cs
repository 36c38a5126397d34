namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Performer type.
    /// </summary>
    public enum PerformerType
    {
        /// <summary>
        /// Collects documents.
        /// </summary>
        Collector = 0,

        /// <summary>
        /// Processes documents.
        /// </summary>
        Processor = 1,

        /// <summary>
        /// Indexes documents.
        /// </summary>
        Indexer = 2,
    }
}
