/*
 * Tests metadata handling. RelatedDocumentMetadataUpdater builds a derived document's source path
 * and copies inherited fields down to it. Matter settings and index templates survive an XML round
 * trip. Metadata extractors read the fields listed in a properties XML from dictionaries or object
 * graphs. Metadata hashes ignore property order and sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelraRia.EDiscovery.Common.Constants;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Common.Processing.MetaData;
using BelraRia.EDiscovery.Common.Processing.ProcessingTemplate;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using Xunit;

namespace BelraRia.Tests.Processing
{
	public class MetadataTests
	{
		/// <summary>
		/// Source paths go in field src, with "|" between container levels and "/" between a folder
		/// and a file name. Custodian is inherited, and the job id extra property is stored as
		/// job_id.
		/// </summary>
		static MatterSettingsDto Settings() => new MatterSettingsDto
		{
			SourcePathField = "src", SourcePathPathSeparator = "|", SourcePathDirectorySeparator = "/",
			InheritedMetadataFields = new[] { "custodian" }, ProcessorsToDeduplicate = new[] { "Ocr" }, DocumentViewerVersion = "8",
			MetadataExtraProperties = new Dictionary<ExtraSettingsEnum, string> { { ExtraSettingsEnum.JobId, "job_id" } }
		};

		[Fact]
		public void DerivedDocumentsGetSourcePathAndInheritedFields()
		{
			var settings = Settings();
			var parent = new DocumentMetaData();
			parent.Common["src"] = "a.pst";
			parent.Common["custodian"] = "Ann";
			var attachment = new Document();
			attachment.MetaData.Common[FieldNames.OriginalFileName] = "x.pdf";
			var mail = new CompositeDocument { ChildDocuments = { attachment } };
			mail.MetaData.Common[FieldNames.OriginalFolder] = "Inbox";
			mail.MetaData.Common[FieldNames.OriginalFileName] = "m.msg";

			var updater = new RelatedDocumentMetadataUpdater(new SystemMetadataUpdater());
			// Trace: the mail has the parent's src "a.pst", so its path is "a.pst" + "|" + "Inbox"
			// + "/" + "m.msg". The attachment has no folder, so its path is the mail's path + "|"
			// + "x.pdf".
			updater.UpdateDerivedDocumentMetadata(parent, mail, SourceRelation.Child, settings);
			Assert.Equal("a.pst|Inbox/m.msg", mail.MetaData.Common["src"]);
			Assert.Equal("a.pst|Inbox/m.msg|x.pdf", attachment.MetaData.Common["src"]);
			// Custodian passes from the parent through the mail to the attachment.
			Assert.Equal("Ann", attachment.MetaData.Common["custodian"]);

			attachment.MetaData.Common["job_id"] = "5";
			updater.RemoveInheritedMetadata(attachment.MetaData, settings);
			updater.RemoveSourceRelatedDocumentMetadata(attachment.MetaData, settings);
			// Removing the inherited fields and the source-related ones (src and the job_id extra
			// property) leaves only OriginalFileName.
			Assert.Equal(new[] { FieldNames.OriginalFileName }, attachment.MetaData.Common.Properties.Select(p => p.Name));
		}

		[Fact]
		public void MatterSettingsAndIndexTemplatesRoundTripAsXml()
		{
			var settings = MatterSettings.ParseFromXml(Settings().SerializeToXml());
			Assert.Equal(new[] { "custodian" }, settings.InheritedMetadataFields);
			Assert.Equal(new[] { "Ocr" }, settings.ProcessorsToDeduplicate);
			Assert.Equal("|", settings.SourcePathPathSeparator);
			Assert.Equal("job_id", settings.MetadataExtraProperties[ExtraSettingsEnum.JobId]);
			// This extra-settings list is expected to be refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => ExtraSettings.Parse("JobId|f;MatterId|F"));

			var template = IndexTemplateDefinition.ParseFromXml(XDocument.Parse(
				"<Templates><IndexTemplate indexerName='idx' shards='2'/><InheritedMetadataFields>a||b</InheritedMetadataFields></Templates>"));
			var again = IndexTemplateDefinition.ParseFromXml(template.SerializeToXml());
			Assert.Equal(new[] { "a", "b" }, again.MetadataFields);
			Assert.Equal("2", again.IndexTemplates["idx"].Attribute("shards").Value);
			// A template without MetadataExtraProperties reads back with null rather than an empty
			// map.
			Assert.Null(again.MetadataExtraProperties);
		}

		[Fact]
		public void IndexTemplateKeepsExtraPropertiesOnRoundTrip()
		{
			var template = IndexTemplateDefinition.ParseFromXml(XDocument.Parse(
				"<Templates><IndexTemplate indexerName='idx'/><MetadataExtraProperties>JobId|job_id</MetadataExtraProperties></Templates>"));
			var again = IndexTemplateDefinition.ParseFromXml(template.SerializeToXml());
			Assert.Equal("job_id", again.MetadataExtraProperties[ExtraSettingsEnum.JobId]);
		}

		public class Person
		{
			public string Name { get; set; }
		}

		public class Mail
		{
			public Person Owner { get; set; }
			public List<Person> To { get; set; }
			public HashSet<string> Tags { get; set; }
		}

		class ReflectionExtractor : MetaDataExtractor<Mail>
		{
			public ReflectionExtractor(string fields) : base(fields, p => new ReflectionProperty<Mail>(p)) { }
		}

		/// <summary>
		/// Builds a properties XML. IndexFieldName is the lowercased first word, so "To Name" is
		/// indexed as "to", and any name starting with Skip gets Extract='False'.
		/// </summary>
		static string Fields(params string[] names) => "<properties>" + string.Concat(names.Select(n =>
			$"<property Name='{n}' IndexFieldName='{n.Split(' ')[0].ToLower()}' Extract='{!n.StartsWith("Skip")}'/>")) + "</properties>";

		[Fact]
		public void ExtractorsReadTheListedFields()
		{
			// Owner is read as "ann". Size is missing from the dictionary, and Skip is present but
			// not marked for extraction, so both are left out.
			var values = DictionaryMetaDataExtractor<object>.CreateMetaDataExtractor(Fields("Owner", "Size", "Skip"))
				.GetMetaData(new Dictionary<string, object> { { "Owner", "ann" }, { "Skip", 1 } });
			Assert.Equal(new Dictionary<string, string> { { "owner", "ann" } }, values);
			// A missing key of a value-type dictionary is left out too, not read as 0.
			Assert.Equal(new Dictionary<string, string> { { "size", "7" } }, DictionaryMetaDataExtractor<long>.CreateMetaDataExtractor(Fields("Owner", "Size"))
				.GetMetaData(new Dictionary<string, long> { { "Size", 7 } }));

			// Owner Name follows Owner to its Name. To Name reads Name from each list item and
			// joins them with "; ". Tags is null and is omitted.
			var mail = new Mail { Owner = new Person { Name = "ann" }, To = new List<Person> { new Person { Name = "bob" }, new Person { Name = "cy" } } };
			Assert.Equal(new Dictionary<string, string> { { "owner", "ann" }, { "to", "bob; cy" } },
				new ReflectionExtractor(Fields("Owner Name", "To Name", "Tags")).GetMetaData(mail));
			// Listing To and also To Name is expected to fail when the extractor is built.
			Assert.Throws<ApplicationException>(() => new ReflectionExtractor(Fields("To", "To Name")));
		}

		[Fact]
		public void GenericCollectionsPrintTheirItems()
		{
			var mail = new Mail { Tags = new HashSet<string> { "red", "blue" } };
			// The set's items are joined with "; " in its enumeration order.
			Assert.Equal("red; blue", new ReflectionProperty<Mail>(XElement.Parse(Fields("Tags")).Elements().Single()).GetValue(mail));
		}

		[Fact]
		public void MetadataHashIgnoresPropertyOrder()
		{
			var a = new DocumentMetaData();
			a.Common["B"] = "2";
			a.CreateSection("f")["A"] = "1";
			var b = new DocumentMetaData();
			b.Common["A"] = "1";
			b.Common["B"] = "2";
			// The hash is always 64 characters long.
			Assert.Equal(64, a.GetMetaDataHash().Length);
			// a keeps A in section f and B in Common, while b keeps both in Common in a different
			// order, yet the hashes match.
			Assert.Equal(a.GetMetaDataHash(), b.GetMetaDataHash());
			b.Common["B"] = "3";
			Assert.NotEqual(a.GetMetaDataHash(), b.GetMetaDataHash());
			// Included property names match regardless of case, so "a" and "A" select the same
			// field.
			Assert.Equal(a.GetMetaDataHash(new[] { "a" }), b.GetMetaDataHash(new[] { "A" }));
			Assert.Equal(a.GetMetaDataHash(excludeProperties: new[] { "B" }), b.GetMetaDataHash(excludeProperties: new[] { "B" }));
			// Asking to include C, which neither document has, makes the call throw.
			Assert.ThrowsAny<Exception>(() => a.GetMetaDataHash(new[] { "A", "C" }));
		}
	}
}
