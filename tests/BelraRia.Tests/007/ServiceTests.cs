/*
 * Tests shared services. MEF loads performers from their assembly, and XmlConfiguration reads
 * performer settings from an XML file next to the dll. Job and temp space monitors decide which
 * jobs and performers may run. Collector settings are parsed and checked, and the remaining tests
 * cover helpers for notifications, load, file names, error codes, working states, viewer settings
 * and job diffs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Monitor.FreeSpaceMonitor;
using BelraRia.EDiscovery.Common.Processing;
using BelraRia.EDiscovery.Common.Processing.ActiveDirectory;
using BelraRia.EDiscovery.Common.Processing.JobComparing;
using BelraRia.EDiscovery.Common.Processing.Notifications;
using BelraRia.EDiscovery.Common.Processing.Notifications.DataObjects;
using BelraRia.EDiscovery.Common.Processing.Oit;
using BelraRia.EDiscovery.Common.Processing.SpaceMonitoring;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Metadata;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using Xunit;

namespace BelraRia.Tests.Processing
{
	/// <summary>
	/// A marker contract that lets this test assembly serve as the performer assembly being loaded.
	/// </summary>
	public interface IProbePerformer
	{
	}

	[Export(typeof(IProbePerformer))]
	public class ProbePerformer : IProbePerformer
	{
	}

	public class ServiceTests
	{
		[Fact]
		public void PerformersLoadFromTheirAssemblyWithTheirConfiguration()
		{
			// The importer starts from an empty container and reads exports only from the given
			// assembly file, so exactly one ProbePerformer is expected.
			using (var importer = new MefPerformerImporter(new CompositionContainer()))
			using (var factory = importer.GetPerformerFactoryFromAssembly(typeof(ProbePerformer).Assembly.Location))
			{
				Assert.IsType<ProbePerformer>(factory.Create<IProbePerformer>());
				Assert.Single(factory.CreateAll<IProbePerformer>());
			}

			// No dll exists at this path. With no XML beside it either, a single Default
			// configuration is expected.
			var dll = Path.Combine(Path.GetTempPath(), "t007_" + Guid.NewGuid().ToString("N") + ".dll");
			Assert.Equal("Default", XmlConfiguration.GetConfigurations(dll).Single().ConfigurationName);
			// The configuration XML sits at dll path + ".xml". The inner XML of the query element
			// becomes the "query" setting, which is why it starts with "<a".
			File.WriteAllText(dll + ".xml", "<performer><configurations><configuration id='fast' priority='2' onlyMetaData='true'>" +
				"<settings><setting key='k' value='v'/><query type='xml'><a/></query></settings></configuration></configurations></performer>");
			try
			{
				var configuration = XmlConfiguration.GetConfiguration(dll, "fast");
				Assert.True(configuration.OnlyMetaData);
				Assert.Equal("v", configuration.Settings["k"]);
				Assert.StartsWith("<a", configuration.Settings["query"]);
				Assert.Equal("2", XmlConfiguration.GetConfigurations(dll).Single().Priority);
			}
			finally
			{
				// Removed in finally so a failed assertion does not leave the file in the temp
				// folder.
				File.Delete(dll + ".xml");
			}
		}

		/// <summary>
		/// A fake that acts as both monitor and space info. GetSpaceInfo ignores its path and
		/// callback and returns this object, so whatever Level a test sets is what the monitors
		/// read.
		/// </summary>
		class Space : IFreeSpaceMonitor, IFreeSpaceInfo
		{
			public FreeSpaceLevel Level;
			public bool Disposed;
			public IFreeSpaceInfo GetSpaceInfo(string path, Action<string, FreeSpaceLevel> callback) => this;
			public FreeSpaceLevel GetFreeSpaceLevel() => Level;
			public void Dispose() => Disposed = true;
		}

		[Fact]
		public void SpaceMonitorsTellWhichJobsAndPerformersMayRun()
		{
			// With a Critical level, any job monitored through this fake lacks space.
			var space = new Space { Level = FreeSpaceLevel.Critical };
			using (var monitor = new JobSpaceMonitor(space))
			{
				monitor.StartSharedLocationSpaceMonitoring(1, "/share");
				Assert.False(monitor.JobHasEnoughSpace(1));
				// Job 2 is not monitored, so it counts as having enough space.
				Assert.True(monitor.JobHasEnoughSpace(2));
				Assert.Equal(new[] { 1L }, monitor.GetJobIdsWithLowSpaceLevel());
				// At Critical level, Ocr is filtered out and only MainIndexer may run.
				Assert.Equal(new[] { "MainIndexer" }, monitor.FilterPerformersDependingOnJobSharedLocationSpaceState(new[] { "Ocr", "MainIndexer" }, space.Level));
				monitor.StopSharedLocationSpaceMonitoring(1);
				// Stopping a job's monitoring disposes the space info it got.
				Assert.True(space.Disposed);
				Assert.Empty(monitor.GetActiveJobs());
			}

			var temp = new TempSpaceMonitor(space);
			temp.StartMonitoring();
			try
			{
				Assert.Same(space, temp.GetTempSpaceInfo());
				// Starting an already started temp monitor throws InvalidOperationException.
				Assert.Throws<InvalidOperationException>(() => temp.StartMonitoring());
			}
			finally
			{
				temp.StopMonitoring();
			}
		}

		[Fact]
		public void JobSpaceMonitorsKeepTheirOwnJobs()
		{
			var first = new JobSpaceMonitor(new Space());
			var second = new JobSpaceMonitor(new Space());
			first.StartSharedLocationSpaceMonitoring(1, "/a");
			second.StartSharedLocationSpaceMonitoring(2, "/b");
			Assert.Equal(new[] { 1L }, first.GetActiveJobs());
			second.Dispose();
			// Disposing the second monitor leaves the first monitor's jobs in place, so monitors
			// do not share one job list.
			Assert.Equal(new[] { 1L }, first.GetActiveJobs());
			first.Dispose();
		}

		[Fact]
		public void CollectorSettingsAreReadAndChecked()
		{
			// "5" parses as 5. The empty value falls back to the default. "x" is not a number and
			// throws CollectorException.
			var settings = new Dictionary<string, string> { { "n", "5" }, { "e", "" }, { "bad", "x" } };
			Assert.Equal(5, settings.GetOrDefaultSetting("n", 1));
			Assert.Equal(1, settings.GetOrDefaultSetting("e", 1));
			Assert.Throws<CollectorException>(() => settings.GetOrDefaultSetting("bad", 1));
			Assert.Throws<CollectorException>(() => settings.GetOrThrowSetting<int>("e"));
			// A valid address is returned unchanged.
			Assert.Equal("a@b.com", "a@b.com".AssertSettingEmailAddress("mail"));
			Assert.Throws<CollectorException>(() => "a@b".AssertSettingEmailAddress("mail"));
			Assert.Throws<CollectorException>(() => "ftp:x".AssertSettingUrl("url"));
			// 11 lies outside the range 1 to 10.
			Assert.Throws<CollectorException>(() => 11.AssertSettingMinMaxEqual("n", 1, 10));
			Assert.Equal(SettingEditorKind.Group, SettingEditorsHelper.GetKind(SettingEditors.SettingsSubGroup));
			Assert.Equal(SettingEditorKind.Editor, SettingEditorsHelper.GetKind(SettingEditors.FolderEditor));
			// Entries are split on semicolons, line breaks and pipes, trimmed, and empty entries
			// are dropped: "a;\tb\r\n|c" becomes a, b, c.
			Assert.Equal(new[] { "a", "b", "c" }, SettingEditorsHelper.SplitAndCleanEntriesList("a;\tb\r\n|c"));
		}

		[Fact]
		public void HelpersRoundTripAndDecide()
		{
			// The notification data must survive Serialize followed by Deserialize.
			var lack = NotificationDataSerializer.Deserialize<MatterLackOfSpace>(new MatterLackOfSpace { MatterId = 4, MatterName = "m", IsWarning = true }.Serialize());
			Assert.Equal(4, lack.MatterId);
			Assert.True(lack.IsWarning);
			// The indexer can add a performer that was not in the constructor list; both entries
			// survive ToXml followed by Parse.
			var load = new CurrentLoad(new[] { new CurrentPerformerWorkload("Ocr", TimeSpan.FromSeconds(3)) });
			load["Indexer"] = TimeSpan.FromSeconds(1);
			var loaded = CurrentLoad.Parse(load.ToXml());
			Assert.Equal(TimeSpan.FromSeconds(3), loaded["Ocr"]);
			Assert.Equal(TimeSpan.FromSeconds(1), loaded["Indexer"]);

			// The one xml among the page images is taken as the main file. Two xml files are
			// expected to throw.
			Assert.Equal("doc.xml", ZyCompoundDocHelper.GetMainXmlFile(new[] { "p1.tif", "doc.xml", "p2.TIFF" }));
			Assert.ThrowsAny<ApplicationException>(() => ZyCompoundDocHelper.GetMainXmlFile(new[] { "a.xml", "b.xml" }));
			// The new name is 32 hex characters plus the original extension, with no folder.
			Assert.Matches("^[0-9a-f]{32}\\.pdf$", ProcessorHelper.CreateUniqueFilenameWithoutFolder("c:\\in\\x.pdf"));
			// A code assigned to an exception is read back as is. Without one,
			// UnauthorizedAccessException gives 520 and IOException gives 500.
			Assert.Equal(511, ProcessingErrorCodes.GetErrorCode(ProcessingErrorCodes.AssignErrorCode(511, new UnauthorizedAccessException())));
			Assert.Equal(520, ProcessingErrorCodes.GetErrorCode(new UnauthorizedAccessException()));
			Assert.Equal(500, ProcessingErrorCodes.GetErrorCode(new IOException()));
			// The warn-space state replaces enough-space, and the available flag is kept.
			Assert.Equal(MatterWorkingStates.SharedLocationWarnSpace | MatterWorkingStates.SharedLocationAvailable, ProcessingHelpers.MergeMatterWorkingStates(
				MatterWorkingStates.SharedLocationEnoughSpace | MatterWorkingStates.SharedLocationAvailable, MatterWorkingStates.SharedLocationWarnSpace));
			Assert.Equal("Ocr (Default)", ProcessingHelpers.GetPerformerFriendlyId("Ocr", "Default"));

			var metadata = new DocumentMetaData();
			metadata.Common["doc_viewer_version"] = "8.5";
			// With only the viewer version set, processing runs in process.
			Assert.True(OutsideInProcessingSettings.GetOutsideInSettings(metadata).RunInProc);
			metadata.Common["doc_viewer_processing"] = "False";
			// doc_viewer_processing set to "False" turns in-process running off, while the version
			// is still read from doc_viewer_version.
			Assert.False(OutsideInProcessingSettings.GetOutsideInSettings(metadata).RunInProc);
			Assert.Equal("8.5", OutsideInProcessingSettings.GetOutsideInSettings(metadata).OitVersion);
			Assert.True(Directory.Exists(ImageMagickHelper.TempDirectory));
			// Removes the cache folder this test caused to be created.
			Directory.Delete(ImageMagickHelper.CacheDirectory, true);
			// The disabled searcher returns the address it was given unchanged.
			Assert.Equal("/O=x/CN=y", new DisabledActiveDirectorySearcher().ResolveEmailAddress("/O=x/CN=y"));
		}

		[Fact]
		public void JobDiffEntryKeepsDocumentIdInTransfer()
		{
			var serializer = new DataContractSerializer(typeof(JobDiffEntry));
			var stream = new MemoryStream();
			serializer.WriteObject(stream, new JobDiffEntry { JobId = 1, DocumentId = 42 });
			stream.Position = 0;
			// DocumentId must survive a DataContractSerializer write and read.
			Assert.Equal(42, ((JobDiffEntry)serializer.ReadObject(stream)).DocumentId);
		}
	}
}
