/*
 * Round-trip tests for two settings types that convert to and from XML through static ToXml and
 * CreateFromXml pairs. LegalReviewSourceList carries source URIs, matter id lists and a
 * user-selectable flag, and QueryList carries raw query text with a user-selected flag. The tests
 * check that lists, order, defaults and special characters come back intact.
 */
using System.Collections.Generic;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using Xunit;

namespace BelraRia.Tests.LegalReviewEditor
{
    public class SettingsTypesTests
    {
        [Fact]
        public void SourceListRoundTripsThroughXml()
        {
            var xml = LegalReviewSourceList.ToXml(new LegalReviewSourceList
            {
                Items = new List<LegalReviewSource>
                {
                    new LegalReviewSource { Uri = "http://localhost/lr1", Matters = new List<long> { 3, 12 }, IsUserSelectable = true },
                    new LegalReviewSource { Uri = "http://localhost/lr2", Matters = new List<long>() },
                },
            });

            var list = LegalReviewSourceList.CreateFromXml(xml);

            Assert.Equal(2, list.Items.Count);
            Assert.Equal("http://localhost/lr1", list.Items[0].Uri);
            // Matter ids keep their order after parsing: 3, then 12.
            Assert.Equal(new List<long> { 3, 12 }, list.Items[0].Matters);
            Assert.True(list.Items[0].IsUserSelectable);
            Assert.Empty(list.Items[1].Matters);
            Assert.False(list.Items[1].IsUserSelectable);
        }

        [Fact]
        public void QueryListRoundTripsThroughXml()
        {
            var xml = QueryList.ToXml(new QueryList
            {
                Queries = new List<Query>
                {
                    new Query { RawQuery = "custodian:\"a & b\"", IsUserSelected = true },
                    new Query { RawQuery = "date>2020" },
                },
            });

            var list = QueryList.CreateFromXml(xml);

            Assert.Equal(new[] { "custodian:\"a & b\"", "date>2020" }, new[] { list.Queries[0].RawQuery, list.Queries[1].RawQuery });
            Assert.True(list.Queries[0].IsUserSelected);
            Assert.False(list.Queries[1].IsUserSelected);
        }
    }
}
