/*
 * Backs a modal dialog for picking a query. It keeps a list of query items and builds a WPF
 * collection view over it on first read. The view filters items by FilterText and groups them by
 * saved state when any item is saved. Setting FilterText refreshes the view through a throttler
 * and recomputes two mutually exclusive empty-list messages. Assigning a new QueriesSource strips
 * and drops the old view so the next read rebuilds it. Select copies CurrentQuery into
 * SelectionResult and raises CloseRequested with true, while Close raises it with false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    public class QuerySelectorDialogViewModel : ViewModelBase
    {
        private readonly IEditorContext context;
        private List<QuerySelectorItemViewModel> queriesSource;
        private QuerySelectorItemViewModel currentQuery;
        private ICollectionView queriesSourceCollectionView;
        private string filterText;
        private readonly Throttler filterThrottler = new Throttler(TimeSpan.Zero);
        private Visibility noQueriesFoundVisibility = Visibility.Hidden;
        private Visibility thereAreNoQueriesVisibility = Visibility.Hidden;

        public QuerySelectorDialogViewModel(List<QuerySelectorItemViewModel> availableQueries, IEditorContext context)
        {
            this.context = context;
            queriesSource = availableQueries;

            // UpdateListEmptyMessageVisibility reads QueriesSourceCollectionView, so the view is
            // already built when construction ends, and availableQueries must be a list because
            // Any() is called on it.
            UpdateListEmptyMessageVisibility();

            SelectCommand = new RelayCommand(Select, CanSelect);
            CloseCommand = new RelayCommand(Close);
            RefreshCommand = new RelayCommand(Refresh);
        }

        public ICommand SelectCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        public event EventHandler<bool> CloseRequested;

        protected virtual void OnCloseRequested(bool result) => CloseRequested?.Invoke(this, result);
        public List<QuerySelectorItemViewModel> QueriesSource
        {
            get => queriesSource;
            set
            {
                queriesSource = value;

                if (queriesSourceCollectionView != null)
                {
                    // GetDefaultView hands out one shared view per collection, so this removes the
                    // filter and grouping from the old list's view before dropping the reference;
                    // the getter then builds a view for the new list.
                    queriesSourceCollectionView.Filter = null;
                    queriesSourceCollectionView.GroupDescriptions.Clear();
                    queriesSourceCollectionView = null;
                }

                RaisePropertyChanged(nameof(QueriesSource));
                RaisePropertyChanged(nameof(QueriesSourceCollectionView));
                RaisePropertyChanged(nameof(IsMatterNameVisible));

                UpdateListEmptyMessageVisibility();
            }
        }

        public ICollectionView QueriesSourceCollectionView
        {
            get
            {
                if (queriesSourceCollectionView == null)
                {
                    queriesSourceCollectionView = CollectionViewSource.GetDefaultView(QueriesSource);
                    queriesSourceCollectionView.Filter = FilterQueries;

                    // The Count check stops a second IsSavedText grouping from being added to a
                    // shared default view that already carries one.
                    if (AnySavedQueries && queriesSourceCollectionView.GroupDescriptions.Count == 0)
                    {
                        queriesSourceCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(QuerySelectorItemViewModel.IsSavedText)));
                    }
                }

                return queriesSourceCollectionView;
            }
        }

        public string FilterText
        {
            get => filterText;
            set
            {
                filterText = value;
                RaisePropertyChanged(nameof(FilterText));
                // The refresh goes through the throttler, so FilterQueries reads FilterText when
                // the action runs, not when the text was typed.
                filterThrottler.Execute(() =>
                {
                    QueriesSourceCollectionView.Refresh();
                    UpdateListEmptyMessageVisibility();
                });
            }
        }

        private void UpdateListEmptyMessageVisibility()
        {
            ThereAreNoQueriesVisibility = QueriesSource.Any()
                                              ? Visibility.Hidden
                                              : Visibility.Visible;

            // With three queries and a filter that matches none, ThereAreNoQueries is Hidden and
            // the view is empty, so NoQueriesFound becomes Visible. With an empty list, only
            // ThereAreNoQueries shows, so at most one message is visible.
            NoQueriesFoundVisibility = ThereAreNoQueriesVisibility == Visibility.Hidden && QueriesSourceCollectionView.IsEmpty
                                           ? Visibility.Visible
                                           : Visibility.Hidden;
        }

        public Visibility NoQueriesFoundVisibility
        {
            get => noQueriesFoundVisibility;
            private set
            {
                noQueriesFoundVisibility = value;
                RaisePropertyChanged(nameof(NoQueriesFoundVisibility));
            }
        }

        public Visibility ThereAreNoQueriesVisibility
        {
            get => thereAreNoQueriesVisibility;
            private set
            {
                thereAreNoQueriesVisibility = value;
                RaisePropertyChanged(nameof(ThereAreNoQueriesVisibility));
            }
        }

        public bool IsSourceUriVisible => !context.IsSingleSource;

        public bool IsMatterNameVisible => !context.IsSingleMatter;

        public bool AnySavedQueries => QueriesSource.Any(x => x.IsSaved);

        /// <summary>
        /// The match is a case-insensitive substring test against the query text or the saved name,
        /// with a null saved name treated as empty; for example, filter "Cust" keeps an item whose
        /// text is "custodian = x". A null or empty filter keeps every item.
        /// </summary>
        private bool FilterQueries(object item)
        {
            var query = (QuerySelectorItemViewModel)item;
            var filter = FilterText;

            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }

            var filterInLowerCase = filter.ToLower();

            return query.QueryText.ToLower().Contains(filterInLowerCase)
                   || (query.SavedName ?? string.Empty).ToLower().Contains(filterInLowerCase);
        }

        public QuerySelectorItemViewModel CurrentQuery
        {
            get => currentQuery;
            set
            {
                currentQuery = value;
                RaisePropertyChanged(nameof(CurrentQuery));
            }
        }

        public QuerySelectorItemViewModel SelectionResult { get; private set; }

        private void Select()
        {
            // This repeats the CanSelect test, so executing the command with nothing selected
            // leaves SelectionResult unchanged and raises no close.
            if (CurrentQuery != null)
            {
                SelectionResult = CurrentQuery;
                OnCloseRequested(true);
            }
        }

        private bool CanSelect()
        {
            return CurrentQuery != null;
        }

        private void Close()
        {
            OnCloseRequested(false);
        }

        private void Refresh()
        {
            // Only the editor context is told to update; QueriesSource is not touched here and
            // changes only when a new list is assigned to it.
            context.Update();
        }
    }
}
