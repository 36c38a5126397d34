using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// One offered query as a row of the selection dialog.
    /// </summary>
    public class QuerySelectorItemViewModel : ViewModelBase
    {
        private readonly QuerySelectorItem item;

        public QuerySelectorItemViewModel(QuerySelectorItem item)
        {
            this.item = item;
        }

        public string QueryText => item.Query;

        public string SavedName => item.SavedName;

        public bool IsSaved => item.IsSaved;

        /// <summary>
        /// The dialog groups its rows by this text.
        /// </summary>
        public string IsSavedText => IsSaved ? "Saved queries" : "Recent queries";

        public string SourceUri => item.SourceUri;

        public string MatterName => item.MatterName;
    }
}
