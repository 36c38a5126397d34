namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// The state of the production.
    /// </summary>
    public enum ReviewProductionState
    {
        /// <summary>
        /// Production is being created
        /// </summary>
        Created = 0,

        /// <summary>
        /// Production has been failed
        /// </summary>
        Failed = 1,

        /// <summary>
        /// When the production has been canceled
        /// </summary>
        Canceled = 2,

        /// <summary>
        /// When the production has been finished
        /// </summary>
        Finished = 3,

        /// <summary>
        /// When the production has been removed
        /// </summary>
        Removed = 4
    }
}
