namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// What a query selector needs from the editor holding it.
    /// </summary>
    public interface IEditorContext
    {
        bool IsSingleSource { get; }

        bool IsSingleMatter { get; }

        /// <summary>
        /// Asks the host to update the settings, which refreshes the available queries.
        /// </summary>
        void Update();

        void RemoveItem(QuerySelectorViewModel itemVm);
    }
}
