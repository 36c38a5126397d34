namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Enum which reason can be is virtual
    /// </summary>
    public enum ReasonIsVirtual
    {
        /// <summary>
        /// The document is marked as virtual because it is missing.
        /// </summary>
        IsMissing = 0,

        /// <summary>
        /// The document is marked as virtual because it is hidden.
        /// </summary>
        IsHidden = 1,
    }
}
