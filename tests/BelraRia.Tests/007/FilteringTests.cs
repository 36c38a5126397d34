/*
 * Tests the processing filters. ProcessingFilterProvider builds a filter from a job's rule XML,
 * and ApplyFilter splits a document's actions into ones to run and ones to skip, naming the rule
 * behind each skip. The Info and Act stubs carry just the fields the filters read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Processing.Filtering;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using Xunit;

namespace BelraRia.Tests.Processing
{
	public class FilteringTests
	{
		class Info : IDocumentInfo
		{
			public string MimeType { get; set; }
			public string Extension { get; set; }
			public string PerformerOutputPinName { get; set; }
			public long Size { get; set; }
		}

		class Act : IActionData
		{
			public long PerformerId { get; set; }
		}

		/// <summary>
		/// The rule applies to performers whose names match ocr*, which covers OcrText (id 2) but
		/// not Indexer (id 3). It skips their action when Size is over 1000 or the metadata field
		/// kind equals SCAN.
		/// </summary>
		const string SkipLargeOrScannedForOcr = "<ProcessingFilterRules><Rule name='large' targetPerformer='ocr*'><ConditionGroup type='Or'>" +
			"<DocumentCondition type='GreaterThan' source='Property' name='Size' value='1000'/>" +
			"<DocumentCondition type='Equals' source='Metadata' name='kind' value='SCAN'/></ConditionGroup></Rule></ProcessingFilterRules>";

		static PerformerData Performer(long id, string name) => new PerformerData(id, PerformerType.Collector, name, "Default", null, null, false, false, 0, false);

		/// <summary>
		/// The collector passed as the performer that produced the document.
		/// </summary>
		static readonly PerformerData Source = Performer(1, "Collector");

		// Two jobs of one matter version (7), each with its own rules.
		static JobData Job(long jobId, string rules) => new JobData(jobId, Guid.Empty, 7, 1, "m", null, null, new Dictionary<long, LocationData>(),
			new Dictionary<long, PerformerData> { { 1, Source }, { 2, Performer(2, "OcrText") }, { 3, Performer(3, "Indexer") } },
			0, new MatterSettingsDto(), 10, rules, null, false, 0);

		/// <summary>
		/// Offers one action for OcrText and one for Indexer. The kind value is put in section f
		/// rather than Common, so the metadata condition has to look across sections.
		/// </summary>
		static ActionProcessingFilterOutput<Act> Apply(IActionProcessingFilter filter, long size, string kind = null)
		{
			var metadata = new DocumentMetaData();
			if (kind != null) metadata.CreateSection("f")["kind"] = kind;
			return filter.ApplyFilter(new[] { new Act { PerformerId = 2 }, new Act { PerformerId = 3 } }, Source, new Info { Size = size }, metadata);
		}

		[Fact]
		public void JobRulesSkipMatchingActions()
		{
			var filter = new ProcessingFilterProvider().GetProcessingFilter(Job(1, SkipLargeOrScannedForOcr));
			// 5000 > 1000, so the OcrText action is skipped under rule "large" and only Indexer
			// runs.
			var large = Apply(filter, 5000);
			Assert.Equal(3, large.ActionsToExecute.Single().PerformerId);
			Assert.Equal(2, large.ActionsToSkip.Single().Action.PerformerId);
			Assert.Equal("large", large.ActionsToSkip.Single().FilterRuleName);
			// Size 10 fails the size check, but "scan" still matches SCAN, so the comparison
			// ignores case.
			Assert.Single(Apply(filter, 10, "scan").ActionsToSkip);
			// Neither condition holds for size 10 with kind photo, so both actions run.
			Assert.Equal(2, Apply(filter, 10, "photo").ActionsToExecute.Count);
		}

		[Fact]
		public void EachJobOfAMatterVersionGetsItsOwnFilter()
		{
			var provider = new ProcessingFilterProvider();
			provider.GetProcessingFilter(Job(1, SkipLargeOrScannedForOcr));
			// Job 2 belongs to the same matter version as job 1 but has no rules, so it must not
			// get job 1's cached filter.
			Assert.Equal(2, Apply(provider.GetProcessingFilter(Job(2, null)), 5000).ActionsToExecute.Count);
		}

		[Fact]
		public void NumbersAreComparedInInvariantCulture()
		{
			var culture = CultureInfo.CurrentCulture;
			try
			{
				// de-DE uses a comma as the decimal mark. Under that culture "1.5" would not read
				// as one and a half, so 2 > 1.5 only holds if parsing uses the invariant culture.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				var metadata = new DocumentMetaData();
				metadata.Common["ratio"] = "2";
				var condition = new DocumentFilterCondition { Type = FilterConditionType.GreaterThan, Source = FilterConditionValueSource.Metadata, Name = "ratio", Value = "1.5" };
				Assert.True(condition.IsMatch(new Info(), metadata));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
