/*
 * Wraps a query text given at construction and returns it unchanged as the selected query, with no
 * way to change it later.
 */
namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    public class PredefinedQueryViewModel : QueryViewModelBase
    {
        public PredefinedQueryViewModel(string selectedQuery)
        {
            SelectedQueryText = selectedQuery;
        }

        public override string GetSelectedQuery()
        {
            return SelectedQueryText;
        }

        public string SelectedQueryText { get; }
    }
}
