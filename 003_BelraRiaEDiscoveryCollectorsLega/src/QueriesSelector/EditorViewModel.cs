/*
 * Keeps the editor state for a setting whose value is an XML query list, as a collection of items
 * that are either user-editable selectors or fixed predefined queries. Setting Value parses the
 * XML and rebuilds the items. A change to a selector's SelectedQuery rebuilds the XML and raises
 * change notifications for Value and CanAddQuery. Setting Settings deserializes and sorts the
 * possible queries and hands them to every selector. After each change to the collection or to a
 * selection, every item is given the set of queries chosen by the other items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;
using BelraRia.EDiscovery.Common.Presentation;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    public class EditorViewModel : ViewModelBase, IEditorContext
    {
        #region data members

        /// <summary>
        /// Cached XML string. UpdateValue rebuilds it from the items, and the Value setter replaces
        /// it.
        /// </summary>
        private string value;
        /// <summary>
        /// List given to every new selector. It stays null until Settings is first set, so a
        /// selector created before that receives null.
        /// </summary>
        private List<QuerySelectorItem> possibleValues;

        private SettingInfo settings;

        #endregion

        #region constructors

        public EditorViewModel()
        {
            QuerySelectors = new BindableCollection<QueryViewModelBase>();
            QuerySelectors.CollectionChanged += OnQuerySelectorsCollectionChanged;
            // The command's predicate reads CanAddQuery, which is raised again after each
            // selection change and after each RemoveItem.
            AddQueryCommand = new RelayCommand(AddQuery, () => CanAddQuery);
        }

        #endregion

        #region events

        public event EventHandler UpdateSettingsRequested;

        protected virtual void OnUpdateSettingsRequested()
        {
            var handler = UpdateSettingsRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region public members

        public ICommand AddQueryCommand { get; private set; }

        /// <summary>
        /// True for an empty collection. Only null counts as unselected, so an empty string passes.
        /// </summary>
        public bool CanAddQuery => QuerySelectors.All(x => x.GetSelectedQuery() != null);

        public BindableCollection<QueryViewModelBase> QuerySelectors { get; private set; }

        #endregion

        #region private methods

        private void AddQuery()
        {
            AddQueryAsync().FireAndForget();
        }

        /// <summary>
        /// The selector is added before its selection runs, so the collection change updates the
        /// selectable items first. If SelectQueryAsync returns false, the selector is taken out
        /// again.
        /// </summary>
        private async Task AddQueryAsync()
        {
            var vm = AddQuerySelector();
            if (!await vm.SelectQueryAsync())
                QuerySelectors.Remove(vm);
        }

        private void UpdateValue()
        {
            value = GetSettingValue();
        }

        private void UpdateSelectableItems()
        {
            foreach (var queryVm in QuerySelectors)
            {
                // Example: with A="q1", B="q2" and C unselected, A gets {"q2"}, B gets {"q1"} and
                // C gets {"q1","q2"}. Null and empty selections are never included.
                var otherSelectedQueries = new HashSet<string>(QuerySelectors.Except(new[] { queryVm }).Where(x => !string.IsNullOrEmpty(x.GetSelectedQuery())).Select(x => x.GetSelectedQuery()));
                queryVm.UpdateSelectableItems(otherSelectedQueries);
            }
        }

        /// <summary>
        /// Every item is written in order, including unselected ones. IsUserSelected marks selector
        /// items so that UpdateWithData can rebuild the same kind of item. Null queries are dropped
        /// on the next load.
        /// </summary>
        private string GetSettingValue()
        {
            var queries = new List<Query>();
            foreach (var selectedQuery in QuerySelectors)
            {
                var query = new Query
                {
                    RawQuery = selectedQuery.GetSelectedQuery(),
                    IsUserSelected = selectedQuery is QuerySelectorViewModel,
                };
                queries.Add(query);
            }

            var container = new QueryList
            {
                Queries = queries,
            };
            return QueryList.ToXml(container);
        }

        #endregion

        #region IEditorContext Members

        /// <summary>
        /// Always reports valid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        #endregion

        #region IEditorContext Members

        public SettingInfo Settings
        {
            get { return settings; }
            set
            {
                settings = value;
                if (settings != null)
                {
                    // Sorted by IsSaved ascending, then by QueryTimeStamp from latest to earliest
                    // among items with equal IsSaved.
                    possibleValues = Settings.PossibleValues.Select(x => QuerySelectorItem.Deserialize(x.Value))
                        .OrderBy(x => x.IsSaved).ThenByDescending(x => x.QueryTimeStamp).ToList();
                }
                else
                {
                    // A null setting gives selectors an empty list rather than null.
                    possibleValues = new List<QuerySelectorItem>();
                }

                // True when there are zero or one distinct sources, so an empty list counts as
                // single. Both flags are set before the selectors take the new list, so an open
                // dialog refreshed by it reads the new values.
                IsSingleSource = possibleValues.Select(x => x.SourceUri).Distinct().Count() <= 1;
                // Source and matter are joined with a line break, which no URI holds, so pairs like
                // "ab"+"c" and "a"+"bc" stay apart.
                IsSingleMatter = possibleValues.Select(x => x.SourceUri + "\n" + x.MatterName).Distinct().Count() <= 1;

                // Only user selectors take the new list, because predefined items keep their fixed
                // text.
                foreach (var selectorVm in QuerySelectors.OfType<QuerySelectorViewModel>())
                {
                    selectorVm.AvailableQueries = possibleValues;
                }

                UpdateSelectableItems();
            }
        }

        public string Value
        {
            get { return value; }
            set
            {
                // Compares parsed XML trees, so the same XML with different formatting counts as
                // unchanged. Null and empty both become an empty document, and malformed text
                // makes Parse throw.
                var curOptionChanged = !XNode.DeepEquals(
                    !string.IsNullOrEmpty(this.value) ? XDocument.Parse(this.value) : new XDocument(),
                    !string.IsNullOrEmpty(value) ? XDocument.Parse(value) : new XDocument());

                // A null on either side forces a rebuild even when both parse as empty, so the
                // first assignment always rebuilds.
                if (curOptionChanged || this.value == null || value == null)
                {
                    this.value = value;
                    UpdateWithData(value);
                }
            }
        }

        #endregion

        #region private methods

        private void UpdateWithData(string newData)
        {
            // Skips the rebuild while any selector is selecting, so the open selector is not
            // replaced. The stored value has already been updated at this point.
            if (QuerySelectors.OfType<QuerySelectorViewModel>().Any(x => x.IsSelecting)) return;

            var queryVms = new List<QueryViewModelBase>();
            if (!string.IsNullOrEmpty(newData))
            {
                var queryList = QueryList.CreateFromXml(newData);
                // Entries with a null or whitespace query are dropped, so unselected items saved
                // by GetSettingValue vanish on reload.
                var storedQueries = queryList.Queries?.Where(x => !string.IsNullOrWhiteSpace(x.RawQuery))?.ToList();
                if (storedQueries != null && storedQueries.Count > 0)
                {
                    foreach (var storedQuery in storedQueries)
                    {
                        QueryViewModelBase queryVm = null;
                        if (storedQuery.IsUserSelected)
                        {
                            var selectorVm = CreateSelectorVm();
                            // The handler is detached while loading so that each assignment does
                            // not rebuild Value and raise notifications in the middle of the
                            // rebuild. It is reattached afterwards so that later user edits are
                            // tracked.
                            selectorVm.PropertyChanged -= OnSelectorPropertyChanged;
                            selectorVm.SelectedQuery = storedQuery.RawQuery;
                            selectorVm.PropertyChanged += OnSelectorPropertyChanged;
                            queryVm = selectorVm;
                        }
                        else
                        {
                            queryVm = new PredefinedQueryViewModel(storedQuery.RawQuery);
                        }

                        queryVms.Add(queryVm);
                    }
                }
            }

            // Ensures at least one item, an empty selector, when nothing valid was stored.
            if (queryVms.Count == 0)
            {
                queryVms.Add(CreateSelectorVm());
            }

            QuerySelectors.SetItems(queryVms);
        }

        private void OnQuerySelectorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectableItems();
        }

        private QuerySelectorViewModel CreateSelectorVm()
        {
            var result = new QuerySelectorViewModel(possibleValues, this);
            result.PropertyChanged += OnSelectorPropertyChanged;
            return result;
        }

        /// <summary>
        /// Only SelectedQuery matters here. Value is rebuilt before its notification is raised, so
        /// listeners read the new XML.
        /// </summary>
        private void OnSelectorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(QuerySelectorViewModel.SelectedQuery))
            {
                UpdateValue();
                UpdateSelectableItems();
                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(CanAddQuery));
            }
        }

        private QuerySelectorViewModel AddQuerySelector()
        {
            var vm = CreateSelectorVm();
            QuerySelectors.Add(vm);
            return vm;
        }

        #endregion

        #region IEditorContext Members

        public bool IsSingleMatter { get; private set; }

        public bool IsSingleSource { get; private set; }

        #endregion

        /// <summary>
        /// The last remaining item is cleared instead of removed, which keeps at least one
        /// selector. The calls below also cover the removal path, where no selector property
        /// changes.
        /// </summary>
        public void RemoveItem(QuerySelectorViewModel itemVm)
        {
            if (QuerySelectors.Count > 1)
            {
                QuerySelectors.Remove(itemVm);
            }
            else
            {
                itemVm.SelectedQuery = null;
            }

            UpdateValue();
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(CanAddQuery));
        }

        /// <summary>
        /// Handlers of UpdateSettingsRequested run synchronously before DoEvents is called.
        /// </summary>
        public void Update()
        {
            OnUpdateSettingsRequested();

            AsyncHelper.DoEvents();
        }
    }
}
