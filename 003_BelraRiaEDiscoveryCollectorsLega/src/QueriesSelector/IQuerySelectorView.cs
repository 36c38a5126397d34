namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    public interface IQuerySelectorView
    {
        /// <summary>
        /// Shows the dialog modally; true when a query was chosen.
        /// </summary>
        bool ShowQuerySelectorDialog(QuerySelectorDialogViewModel viewModel);
    }
}
