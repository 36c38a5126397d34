using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// A row whose query the user picks in a dialog from the available queries, leaving out those
    /// picked in the other rows.
    /// </summary>
    public class QuerySelectorViewModel : QueryViewModelBase
    {
        private readonly IEditorContext context;
        private List<QuerySelectorItem> availableQueries;
        private HashSet<string> otherSelectedQueries = new HashSet<string>();
        private string selectedQuery;
        private IQuerySelectorView view;

        /// <summary>
        /// Refreshes the rows of the open dialog; null while none is open.
        /// </summary>
        private System.Action refreshOpenDialog;

        /// <summary>
        /// Completed once a view is attached; the dialog needs it.
        /// </summary>
        private readonly TaskCompletionSource<bool> viewReadyTcs = new TaskCompletionSource<bool>();

        public QuerySelectorViewModel(List<QuerySelectorItem> availableQueries, IEditorContext context)
        {
            this.availableQueries = availableQueries;
            this.context = context;

            SelectCommand = new RelayCommand(() => SelectQuery());
            DeleteCommand = new RelayCommand(() => context.RemoveItem(this), () => SelectedQuery != null);
        }

        public ICommand SelectCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        public IQuerySelectorView View
        {
            get => view;
            set
            {
                view = value;
                if (view != null)
                {
                    viewReadyTcs.TrySetResult(true);
                }
            }
        }

        public string SelectedQuery
        {
            get => selectedQuery;
            set
            {
                selectedQuery = value;
                RaisePropertyChanged(nameof(SelectedQuery));
            }
        }

        /// <summary>
        /// True while the selection dialog is open.
        /// </summary>
        public bool IsSelecting { get; private set; }

        /// <summary>
        /// A new list also refreshes the rows of an open dialog.
        /// </summary>
        public List<QuerySelectorItem> AvailableQueries
        {
            get => availableQueries;
            set
            {
                availableQueries = value;
                refreshOpenDialog?.Invoke();
            }
        }

        public override string GetSelectedQuery()
        {
            return SelectedQuery;
        }

        public override void UpdateSelectableItems(HashSet<string> otherSelectedQueries)
        {
            this.otherSelectedQueries = otherSelectedQueries;
        }

        /// <summary>
        /// Waits until a view is attached, then shows the dialog; true when a query was chosen.
        /// </summary>
        public async Task<bool> SelectQueryAsync()
        {
            await viewReadyTcs.Task;
            return SelectQuery();
        }

        private List<QuerySelectorItemViewModel> CreateQueriesSource()
        {
            return availableQueries.Where(x => !otherSelectedQueries.Contains(x.Query)).Select(x => new QuerySelectorItemViewModel(x)).ToList();
        }

        /// <summary>
        /// The selection changes only when the dialog returns true.
        /// </summary>
        private bool SelectQuery()
        {
            var dialog = new QuerySelectorDialogViewModel(CreateQueriesSource(), context);
            dialog.CurrentQuery = dialog.QueriesSource.FirstOrDefault(x => x.QueryText == SelectedQuery);

            IsSelecting = true;
            refreshOpenDialog = () => dialog.QueriesSource = CreateQueriesSource();
            bool result;
            try
            {
                result = View.ShowQuerySelectorDialog(dialog);
            }
            finally
            {
                refreshOpenDialog = null;
                IsSelecting = false;
            }

            if (result)
            {
                SelectedQuery = dialog.SelectionResult.QueryText;
            }

            return result;
        }
    }
}
