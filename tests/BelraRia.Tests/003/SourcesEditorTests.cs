/*
 * Tests the sources editor, whose Value holds a LegalReviewSourceList as XML. The offered settings
 * map a single URI to three serialized matters, with ids 1 to 3. The loaded-editor helper assigns
 * Settings, then Value, then calls OnViewLoaded, and only then are endpoints and their matter
 * selectors read. Picking a matter rewrites Value while keeping each source's URI and
 * IsUserSelectable flag. A source that is not user-selectable keeps its stored matters, and a
 * matter held by one selector is disabled in the others.
 */
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.SourcesSelector;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using Xunit;

namespace BelraRia.Tests.LegalReviewEditor
{
    public class SourcesEditorTests
    {
        /// <summary>
        /// The one endpoint that every offered matter belongs to.
        /// </summary>
        private const string Uri = "http://localhost/lr1";

        private static SettingInfo SourcesSetting()
        {
            // Each possible value pairs the shared URI with a serialized matter of id and display
            // name.
            return new SettingInfo("Sources", SettingType.Xml, "SourceMattersSelector")
            {
                PossibleValues = new[] { new MatterSelectorItem(1, "Alpha"), new MatterSelectorItem(2, "Beta"), new MatterSelectorItem(3, "Gamma") }
                    .Select(x => new DataPair<string, string>(Uri, x.Serialize())).ToList(),
            };
        }

        /// <summary>
        /// Builds a loaded editor with a single user-selectable source holding the given matter
        /// ids, one selector per id.
        /// </summary>
        private static EditorViewModel LoadedEditor(params long[] matters)
        {
            var vm = new EditorViewModel { Settings = SourcesSetting() };
            vm.Value = LegalReviewSourceList.ToXml(new LegalReviewSourceList
            {
                Items = new List<LegalReviewSource> { new LegalReviewSource { Uri = Uri, Matters = matters.ToList(), IsUserSelectable = true } },
            });
            vm.OnViewLoaded();
            return vm;
        }

        [Fact]
        public void PickingMatterUpdatesValueAndKeepsUserSelectable()
        {
            var vm = LoadedEditor(1);
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            var selector = vm.SingleEndpoint.MatterSelectors.Single();
            // The stored id 1 is shown by its offered name, "Alpha".
            Assert.Equal("Alpha", selector.SelectedMatterText);
            selector.SelectedMatterId = 3;

            Assert.Contains("Value", changed);
            var source = LegalReviewSourceList.CreateFromXml(vm.Value).Items.Single();
            Assert.Equal(Uri, source.Uri);
            // The selected id replaces the stored one, so the list becomes just 3.
            Assert.Equal(new List<long> { 3 }, source.Matters);
            Assert.True(source.IsUserSelectable);
        }

        [Fact]
        public void PickAfterSettingsReassignedOnLoadedViewReachesValue()
        {
            var vm = LoadedEditor(1);

            // Reassigning Settings on an already loaded view must leave the selectors still
            // writing to Value.
            vm.Settings = SourcesSetting();
            vm.SingleEndpoint.MatterSelectors.Single().SelectedMatterId = 2;

            Assert.Equal(new List<long> { 2 }, LegalReviewSourceList.CreateFromXml(vm.Value).Items.Single().Matters);
        }

        [Fact]
        public void FixedSourceKeepsItsStoredMattersWhenAnotherSourceChanges()
        {
            var vm = new EditorViewModel { Settings = SourcesSetting() };
            vm.Value = LegalReviewSourceList.ToXml(new LegalReviewSourceList
            {
                Items = new List<LegalReviewSource>
                {
                    new LegalReviewSource { Uri = Uri, Matters = new List<long> { 1 }, IsUserSelectable = true },
                    new LegalReviewSource { Uri = "http://lr-fixed/", Matters = new List<long> { 5, 6 }, IsUserSelectable = false },
                },
            });
            vm.OnViewLoaded();

            // Endpoints follow the stored source order, so index 0 is the editable source.
            vm.Endpoints[0].MatterSelectors.Single().SelectedMatterId = 2;

            var items = LegalReviewSourceList.CreateFromXml(vm.Value).Items;
            Assert.Equal(new List<long> { 2 }, items[0].Matters);
            Assert.Equal(new List<long> { 5, 6 }, items[1].Matters);
            Assert.False(items[1].IsUserSelectable);
        }

        [Fact]
        public void MatterChosenInOneSelectorIsDisabledInTheOthers()
        {
            var vm = LoadedEditor(1, 2);
            var selectors = vm.SingleEndpoint.MatterSelectors;

            // With stored ids 1 and 2, selector 0 holds 1 and cannot pick Beta, while selector 1
            // holds 2 and cannot pick Alpha; Gamma is free in both.
            Assert.Equal(new[] { true, false, true }, selectors[0].MattersSource.Select(x => x.CanSelect));
            Assert.Equal(new[] { false, true, true }, selectors[1].MattersSource.Select(x => x.CanSelect));

            // Deleting the second selector frees id 2, so the remaining selector can choose every
            // matter and Value keeps only id 1.
            selectors[1].DeleteCommand.Execute(null);

            Assert.True(selectors.Single().MattersSource.All(x => x.CanSelect));
            Assert.Equal(new List<long> { 1 }, LegalReviewSourceList.CreateFromXml(vm.Value).Items.Single().Matters);
        }
    }
}
