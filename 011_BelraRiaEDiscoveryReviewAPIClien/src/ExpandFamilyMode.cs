namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Wrapper for document family expansion enum.
    /// </summary>
    public enum ExpandFamilyMode
    {
        /// <summary>
        /// No expansion
        /// </summary>
        None = 0,

        /// <summary>
        /// Expand document to include all parent documents
        /// </summary>
        ToParent = 1,

        /// <summary>
        /// Expand document to include all parent documents. Skips missing parent documents
        /// </summary>
        ToParentSkipMissing = 4,

        /// <summary>
        /// Expand document to include the entire family.
        /// </summary>
        Full = 2,

        /// <summary>
        /// Expand document to include all child documents.
        /// </summary>
        ToChildren = 3
    }
}
