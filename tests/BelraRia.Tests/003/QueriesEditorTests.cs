/*
 * Tests the queries editor, whose Value holds a QueryList as XML and whose Settings offer
 * serialized QuerySelectorItems keyed by their query text. Loading a value yields one selector per
 * stored query: queries that are not user-selected become read-only PredefinedQueryViewModels, and
 * user-selected ones become editable QuerySelectorViewModels. Changing a selector's query rewrites
 * the XML and raises a Value change. Deleting the last selector clears its query and keeps the
 * selector. Grouping flags are also checked, to confirm that items are counted by URI and matter
 * name as separate parts.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using Xunit;

namespace BelraRia.Tests.LegalReviewEditor
{
    public class QueriesEditorTests
    {
        private static SettingInfo QueriesSetting(params QuerySelectorItem[] items)
        {
            // Each possible value pairs an item's query text, as the key, with the item's
            // serialized form.
            return new SettingInfo("Queries", SettingType.Xml, "QueriesSelector")
            {
                PossibleValues = items.Select(x => new DataPair<string, string>(x.Query, x.Serialize())).ToList(),
            };
        }

        private static QuerySelectorItem Item(string sourceUri, string matterName, string query)
        {
            // Every test item gets a path of "queries/" plus its query and the same fixed trailing
            // arguments, so items differ only by source, matter and query.
            return new QuerySelectorItem(sourceUri, matterName, query, "queries/" + query, false, null, null);
        }

        [Fact]
        public void SelectingQueryUpdatesValueAndKeepsPredefinedQueries()
        {
            var vm = new EditorViewModel { Settings = QueriesSetting(Item("http://localhost/lr1", "Contracts", "q1")) };
            vm.Value = QueryList.ToXml(new QueryList
            {
                Queries = new List<Query> { new Query { RawQuery = "fixed" }, new Query { RawQuery = "old", IsUserSelected = true } },
            });
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Selector order follows the stored queries: "fixed" is not user-selected and becomes
            // a predefined entry, while "old" is user-selected and becomes an editable selector.
            Assert.IsType<PredefinedQueryViewModel>(vm.QuerySelectors[0]);
            var selector = Assert.IsType<QuerySelectorViewModel>(vm.QuerySelectors[1]);
            Assert.Equal("old", selector.SelectedQuery);
            selector.SelectedQuery = "q1";

            Assert.Contains("Value", changed);
            var queries = QueryList.CreateFromXml(vm.Value).Queries;
            // The predefined query is kept in place and "q1" replaces "old", so the list stays two
            // entries long.
            Assert.Equal(new[] { "fixed", "q1" }, queries.Select(x => x.RawQuery));
            Assert.Equal(new[] { false, true }, queries.Select(x => x.IsUserSelected));
            // With one offered query, adding another selector is still allowed here; the next test
            // shows it refused when nothing is offered.
            Assert.True(vm.CanAddQuery);
        }

        [Fact]
        public void RemovingLastSelectorClearsItsQuery()
        {
            var vm = new EditorViewModel { Settings = QueriesSetting() };
            vm.Value = QueryList.ToXml(new QueryList { Queries = new List<Query> { new Query { RawQuery = "q1", IsUserSelected = true } } });
            var selector = (QuerySelectorViewModel)vm.QuerySelectors.Single();

            // Deleting the only selector does not remove it: the same instance stays, and the
            // query it held is cleared.
            selector.DeleteCommand.Execute(null);

            Assert.Same(selector, vm.QuerySelectors.Single());
            // Value still holds one query entry, but its RawQuery is now null.
            Assert.Null(QueryList.CreateFromXml(vm.Value).Queries.Single().RawQuery);
            Assert.False(vm.CanAddQuery);
        }

        [Fact]
        public void MattersWhoseJoinedNamesMatchAreTwoMatters()
        {
            var vm = new EditorViewModel
            {
                Settings = QueriesSetting(Item("http://lr1", "2 Contracts", "q1"), Item("http://lr12", " Contracts", "q2")),
            };

            Assert.False(vm.IsSingleMatter);
            Assert.False(vm.IsSingleSource);

            // Two queries under the same URI and matter name collapse into a single matter.
            vm.Settings = QueriesSetting(Item("http://lr1", "Contracts", "q1"), Item("http://lr1", "Contracts", "q2"));

            Assert.True(vm.IsSingleMatter);
        }
    }
}
