/*
 * Tests process definitions. A definition is built from processing rules, processor pin
 * configuration and custom document patterns, read by ProcessDefinitionSerializer, and checked for
 * round-tripping and for rules that point at documents that can never occur. It also tests how
 * ProcessingAdviser routes documents and detects processing loops.
 */
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using Xunit;

namespace BelraRia.Tests.Processing
{
	public class ProcessDefinitionTests
	{
		static readonly DocumentProcessingStepPattern Zip = new DocumentProcessingStepPattern(DocumentPattern.Extension("zip"));
		static readonly DocumentProcessingStepPattern Txt = new DocumentProcessingStepPattern(DocumentPattern.Extension("txt"));
		static readonly DocumentProcessingStepPattern Csv = new DocumentProcessingStepPattern(DocumentPattern.MimeType("text/csv"));
		static readonly DocumentProcessingStepPattern Unknown = DocumentProcessingStepPattern.SpecialDocumentUnknown;

		// "Unzip" turns zip files into txt files; txt is indexed, zip unzipped, unknown documents deleted.
		static IProcessDefinition Definition()
		{
			var rules = new ProcessRules();
			rules.SetIndexed(Txt, true);
			rules.SetDeleted(Unknown, true);
			rules.SetProcessedBy(Zip, "Unzip", true);
			// Unzip's only input pin accepts zip, and its only output pin produces txt as a child
			// document.
			var configuration = new ProcessorsConfiguration(new[] { new ProcessorInfo("Unzip", "d", true,
				new[] { new InputPin("in", DocumentPattern.Extension("zip")) },
				new[] { new OutputPin("out", DocumentPattern.Extension("txt"), SourceRelation.Child) }) });
			// No known documents are declared; csv is added only as a custom document.
			var xml = new XElement("ProcessDefinition", rules.ToXml(), configuration.ToXml(),
				new XElement("KnownDocuments"), new XElement("CustomDocuments", Csv.ToXml()));
			return new ProcessDefinitionSerializer().FromXml(xml.ToString());
		}

		[Fact]
		public void DefinitionRoundTripsAndReportsRulesOnImpossibleDocuments()
		{
			var serializer = new ProcessDefinitionSerializer();
			var definition = Definition();
			// The possible documents are zip (Unzip's input), txt (its output), the custom csv,
			// and the special unknown document, in that order.
			Assert.Equal(new[] { Zip, Txt, Csv, Unknown }, definition.GetPossibleDocuments());
			var xml = serializer.ToXml(definition).ToString();
			// Serializing the parsed definition again must give the same text.
			Assert.Equal(xml, serializer.ToXml(serializer.FromXml(xml)).ToString());

			Assert.Empty(definition.GetInvalidIndexingRules());
			Assert.Empty(definition.GetInvalidDeletingRules());
			Assert.Empty(definition.GetInvalidProcessingRules());
			var exe = new DocumentProcessingStepPattern(DocumentPattern.Extension("exe"));
			definition.Rules.SetIndexed(exe, true);
			definition.Rules.SetDeleted(exe, true);
			definition.Rules.SetProcessedBy(Txt, "Unzip", true);
			// No processor or custom pattern produces exe, so indexing or deleting exe can never
			// apply.
			Assert.Equal(new[] { exe }, definition.GetInvalidIndexingRules());
			Assert.Equal(new[] { exe }, definition.GetInvalidDeletingRules());
			// Unzip accepts only zip, so a rule sending txt to it is reported.
			Assert.Equal(new[] { new DocumentProcessingRule(Txt, "Unzip") }, definition.GetInvalidProcessingRules());

			// The lists are copies: one taken keeps its entries when the rules change, and the
			// rules reported can be removed while going through them.
			var indexed = definition.Rules.GetAllIndexedDocuments();
			definition.Rules.SetIndexed(Csv, true);
			// The snapshot still holds its two entries, txt and exe; the csv added later is not in
			// it.
			Assert.Equal(2, indexed.Count());
			// Changing the rules while going through these results must not throw.
			foreach (var document in definition.GetInvalidIndexingRules()) definition.Rules.SetIndexed(document, false);
			foreach (var document in definition.GetInvalidDeletingRules()) definition.Rules.SetDeleted(document, false);
			foreach (var rule in definition.GetInvalidProcessingRules()) definition.Rules.SetProcessedBy(rule.Document, rule.ProcessorId, false);
			Assert.Empty(definition.GetInvalidIndexingRules().Concat(definition.GetInvalidDeletingRules()));
			Assert.Empty(definition.GetInvalidProcessingRules());
		}

		[Fact]
		public void AdviserRoutesDocumentsAndFindsLoops()
		{
			var definition = Definition();
			var adviser = new ProcessingAdviser(definition);
			var zip = adviser.GetProcessingInstruction(DocumentProducerType.Collector, null, null, null, "zip");
			// The zip rule sends the document to Unzip, and zip has no indexing rule.
			Assert.Equal(new[] { "Unzip" }, zip.ProcessorsToInvoke);
			Assert.False(zip.IsIndexingNeeded);
			// "TXT" still matches the txt rule, so extensions are compared without regard to case.
			var txt = adviser.GetProcessingInstruction(DocumentProducerType.Collector, null, null, "text/plain", "TXT");
			Assert.True(txt.IsIndexingNeeded);
			Assert.False(txt.IsDeletingNeeded);
			Assert.Empty(txt.ProcessorsToInvoke);
			// bin matches no pattern, so the unknown-document rule marks it for deletion.
			var bin = adviser.GetProcessingInstruction(DocumentProducerType.Collector, null, null, null, "bin");
			Assert.True(bin.IsDeletingNeeded);
			Assert.False(bin.IsIndexingNeeded);
			Assert.True(adviser.Validate());

			// Unknown documents (and so Unzip's own output) sent to Unzip again: a loop.
			definition.Rules.SetProcessedBy(Unknown, "Unzip", true);
			// Validation fails once the unknown rule sends documents back into Unzip.
			Assert.False(new ProcessingAdviser(definition).Validate());
		}

		[Fact]
		public void RecognisedDocumentIsNotDeletedByUnknownDocumentRule()
		{
			// A zip with the application/zip MIME type still counts as recognised, so the
			// unknown-document delete rule does not apply to it.
			var zip = new ProcessingAdviser(Definition()).GetProcessingInstruction(DocumentProducerType.Collector, null, null, "application/zip", "zip");
			Assert.Equal(new[] { "Unzip" }, zip.ProcessorsToInvoke);
			Assert.False(zip.IsDeletingNeeded);
		}
	}
}
