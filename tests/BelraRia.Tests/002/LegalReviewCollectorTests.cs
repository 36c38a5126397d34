using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BelraRia.EDiscovery.Collectors.LegalReview;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.CredentialsSelector;
using BelraRia.EDiscovery.Collectors.LegalReview.Settings;
using BelraRia.EDiscovery.Collectors.LegalReview.Util;
using BelraRia.EDiscovery.Processors.Interface;
using BelraRia.EDiscovery.Processors.Interface.DataTypes;
using BelraRia.EDiscovery.Processors.Interface.DataTypes.Serializer;
using BelraRia.EDiscovery.Processors.Interface.Exceptions;
using BelraRia.EDiscovery.Review.API.ClientLibrary;
using LegalReviewServer;
using Xunit;
using static BelraRia.Tests.LocalServer;

namespace BelraRia.Tests.LegalReview
{
    /// <summary>
    /// The collector as the platform runs it: created with its plain constructor, settings from
    /// Info filled in, against the review server stand-in on localhost.
    /// </summary>
    public sealed class LegalReviewCollectorTests : IDisposable
    {
        // Matter 7: a family of three levels; 8: an Id field spelt "DocID" and two fields with one
        // index name; 12 and 2: a document 1 each; 9: a family a.eml > a1.txt, a2.txt > a2x.txt.
        static readonly string Matters = "<matters>"
            + Matter(7, "docid", "", Doc(1, 0, "mail.eml"), Doc(2, 1, "memo.txt"), Doc(3, 2, "notes 3.txt"))
            + Matter(9, "docid", "", Doc(1, 0, "a.eml"), Doc(2, 1, "a1.txt"), Doc(3, 1, "a2.txt"), Doc(4, 3, "a2x.txt"))
            + Matter(8, "DocID", "<field name='Custodian' index='Owner'/><field name='Author' index='Owner'/>",
                Doc(1, 0, "a.txt", "<Custodian>Jane Doe</Custodian><Author>Ann Smith</Author>"))
            + Matter(12, "docid", "", Doc(1, 0, "a.txt")) + Matter(2, "docid", "", Doc(1, 0, "b.txt")) + "</matters>";

        readonly string root = Path.Combine(Path.GetTempPath(), "lrc-" + Guid.NewGuid().ToString("N"));
        readonly string data;
        int runs;

        public LegalReviewCollectorTests()
        {
            data = Path.Combine(root, "data");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Matters.xml"), Matters);
            foreach (string name in new[] { "mail.eml", "memo.txt", "notes 3.txt", "a.txt", "b.txt", "a.eml", "a1.txt", "a2.txt", "a2x.txt" })
            {
                File.WriteAllText(Path.Combine(data, name), name);
            }
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        static string Matter(long id, string idField, string fields, params string[] docs)
        {
            return "<matter id='" + id + "' name='Matter " + id + "'><field name='" + idField + "' type='long' role='Id'/>"
                + "<field name='familyid' type='long' role='Family'/><field name='parentid' type='long' role='Parent'/>"
                + "<field name='name' role='Name'/><field name='extension' role='Extension'/><field name='mimetype' role='MimeType'/>"
                + "<field name='views' type='views' role='MimeTypeAndPath'/><field name='extractionpath' type='bytes' role='ExtractionPath'/>"
                + "<field name='extractionpathmimetypes' role='ExtractionPathMimeTypes'/>" + fields + string.Concat(docs) + "</matter>";
        }

        static string Doc(long id, long parent, string file, string values = "")
        {
            return "<document id='" + id + "'" + (parent == 0 ? "" : " parent='" + parent + "'") + "><name>" + file + "</name>"
                + "<extension>" + Path.GetExtension(file).TrimStart('.') + "</extension><mimetype>text/plain</mimetype><views mime='text/plain' file='" + file + "'/>"
                + "<extractionpath>" + id.ToString("X2") + "</extractionpath><extractionpathmimetypes>text/plain</extractionpathmimetypes>" + values + "</document>";
        }

        /// <summary>
        /// Every setting Info declares, as a host stores them: the defaults or blank, with the sources,
        /// query and family mode given, token credentials, and no retry.
        /// </summary>
        static Dictionary<string, string> Config(string url, IEnumerable<long> matters, string query, string familyMode = "NoFamily")
        {
            Dictionary<string, string> config = new LegalReviewCollector().Info.SettingNames.ToDictionary(s => s.Name, s => s.DefaultValue ?? "");
            config[Constants.LegalReviewSources] = LegalReviewCollectorSettings.BuildSourcesConfigXml(new Dictionary<string, IEnumerable<long>> { [url] = matters });
            config[Constants.Queries] = LegalReviewCollectorSettings.BuildQueriesConfigXml(new[] { query });
            config[Constants.FamilyMode] = familyMode;
            config[Constants.ImpersonateServiceUser] = "false";
            config[Constants.ImpersonationSecurityToken] = CryptoSerializer.Serialize(new LrCollectorSecurityToken { UserName = "reviewer", Password = "secret", Domain = "corp" });
            config[Constants.RetryTotalInMinutes] = "0";
            config["ExtractedProperties"] = "<properties><property Name='{lr_uri}' IndexFieldName='zz_lr_uri' Extract='true'/>"
                + "<property Name='{matter_id}' IndexFieldName='zz_lr_matter_id' Extract='true'/></properties>";
            config[Constants.IgnoredFields] = "<IgnoredFields/>";
            config[Constants.TargetMatterWellKnownFields] = "<fields><field Name='SourceFamily' IndexFieldName='source_family'/>"
                + "<field Name='SourceExtractionPath' IndexFieldName='source_ep'/><field Name='SourceExtractionPathMimeTypes' IndexFieldName='source_ep_mimetypes'/></fields>";
            return config;
        }

        class Run
        {
            public string Destination;
            public readonly List<Document> Found = new List<Document>();
            public readonly List<NewDocumentCollectedEventArgs> Collected = new List<NewDocumentCollectedEventArgs>();
            public readonly List<Exception> Errors = new List<Exception>();
            public bool Finished;

            /// <summary>
            /// The collected documents as "file(child, child)", sorted; a document's further files
            /// follow with "+".
            /// </summary>
            public string Documents => string.Join(" ", Collected.Select(c => Describe(c.Document)).OrderBy(d => d, StringComparer.Ordinal));

            static string Describe(Document d)
            {
                var children = ((CompositeDocument)d).ChildDocuments;
                return string.Join("+", d.Files.Select(f => Path.GetFileName(f.FileName)))
                    + (children.Count == 0 ? "" : "(" + string.Join(", ", children.Select(Describe)) + ")");
            }

            public IEnumerable<string> Files => Collected.SelectMany(c => FilesOf(c.Document));

            static IEnumerable<string> FilesOf(Document d) => d.Files.Select(f => f.FileName).Concat(((CompositeDocument)d).ChildDocuments.SelectMany(FilesOf));
        }

        Run Collect(Dictionary<string, string> config, LegalReviewCollector collector = null, Action<DocumentFoundEventArgs> onFound = null)
        {
            var run = new Run { Destination = Path.Combine(root, "out" + ++runs) };
            collector = collector ?? new LegalReviewCollector();
            collector.DestinationDirectory = run.Destination;
            collector.DocumentFound += (s, e) => { run.Found.Add(e.Document); onFound?.Invoke(e); };
            collector.DocumentCollected += (s, e) => run.Collected.Add(e);
            collector.CollectingError += (s, e) => run.Errors.Add(e.Exception);
            collector.CollectingFinished += (s, e) => run.Finished = true;
            collector.CollectFolder(new CollectingFolder { Settings = config }, CancellationToken.None);
            return run;
        }

        static string Errors(Run run) => string.Join("; ", run.Collected.Where(c => c.Exception != null).Select(c => c.Exception.Message).Concat(run.Errors.Select(e => e.InnerException?.Message ?? e.Message)));

        [Fact]
        public void InfoAsksForSourcesQueriesAndFamilyMode()
        {
            CollectorInfo info = new LegalReviewCollector().Info;

            Assert.Equal("BelraRia LegalReview Collector", info.Name);
            Assert.Equal("SourceMattersSelector QueriesSelector", string.Join(" ", info.SettingNames.Take(2).Select(s => s.Editor)));
            Assert.Equal(new[] { "NoFamily", "EntireFamily", "WithParents" }, info.SettingNames.Single(s => s.Name == "FamilyMode").PossibleValues.Select(p => p.Key));
            Assert.Contains(info.SettingNames, s => s.Name == "ImpersonationSecurityToken" && s.Editor == "CredentialsSelector");
        }

        [Fact]
        public void UpdateSettingsOffersTheServersMattersAndTheQueriesOnCommonFields()
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            {
                string url = server.Url.ToString();
                var collector = new LegalReviewCollector();
                Dictionary<string, string> config = Config(url, new long[0], "");
                config[Constants.LegalReviewSources] = LegalReviewSourceList.ToXml(new LegalReviewSourceList
                {
                    Items = new List<LegalReviewSource> { new LegalReviewSource { Uri = url, Matters = new List<long> { 1, 2 }, IsUserSelectable = true } }
                });
                Dictionary<SettingInfo, string> current = collector.Info.SettingNames.ToDictionary(s => s, s => config[s.Name]);

                Dictionary<SettingInfo, string> updated = collector.UpdateSettings(current, new Dictionary<string, string>());

                SettingInfo sources = updated.Keys.Single(s => s.Name == Constants.LegalReviewSources);
                Assert.Equal(new[] { url + " 1 Acme v. Borden", url + " 2 Borden internal review" },
                    sources.PossibleValues.Select(p => p.Key + " " + MatterSelectorItem.Deserialize(p.Value).MatterId + " " + MatterSelectorItem.Deserialize(p.Value).NatterName));
                // Of the matters' queries only those naming fields both matters have are offered.
                SettingInfo queries = updated.Keys.Single(s => s.Name == Constants.Queries);
                Assert.Equal(new[] { "budget in Acme v. Borden", "* in Borden internal review" },
                    queries.PossibleValues.Select(p => p.Key + " in " + QuerySelectorItem.Deserialize(p.Value).MatterName));
                Assert.False(queries.Flags.HasFlag(SettingFlags.Disabled) || updated.Keys.Single(s => s.Name == Constants.ImpersonationSecurityToken).Flags.HasFlag(SettingFlags.Disabled));
            }
        }

        [Fact]
        public void ValidateSettingsChecksMattersAndQueriesWithTheServer()
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            {
                string url = server.Url.ToString();
                var collector = new LegalReviewCollector();

                Assert.StartsWith("BelraRia LegalReview: " + url + "#1|2?q=", collector.ValidateSettings(Config(url, new long[] { 1, 2 }, "*")));
                Assert.Equal("Please select a source matter to collect from.",
                    Assert.Throws<CollectorException>(() => collector.ValidateSettings(Config(url, new long[0], "*"))).Message);
                Assert.Contains("\r\n\r\ncustodian:x\r\n\r\n", Assert.Throws<CollectorException>(() => collector.ValidateSettings(Config(url, new long[] { 1, 2 }, "custodian:x"))).Message);
            }
        }

        [Theory]
        [InlineData("NoFamily", "memo.txt")]
        [InlineData("WithChildren", "memo.txt notes 3.txt")]
        [InlineData("WithParents", "mail.eml(memo.txt)")]
        [InlineData("EntireFamily", "mail.eml(memo.txt, notes 3.txt)")]
        public void CollectFolderCopiesTheFoundDocumentsWithTheirFamily(string familyMode, string documents)
        {
            using (var server = new ReviewServer(data, FreePort()))
            {
                Run run = Collect(Config(server.Url.ToString(), new long[] { 7 }, "name:memo.txt", familyMode));

                Assert.Equal("", Errors(run));
                Assert.Equal(documents, run.Documents);
                Assert.Equal(run.Collected.Count, run.Found.Count);
                Assert.All(run.Collected, c => Assert.Contains(c.Document, run.Found));
                Assert.True(run.Finished);
                Assert.All(run.Files, file => Assert.Equal(Path.GetFileName(file), File.ReadAllText(file)));
                Assert.All(run.Files, file => Assert.StartsWith(run.Destination, file));
            }
        }

        [Theory]
        [InlineData("true")]
        [InlineData("false")]
        public void CollectFolderDownloadsOrCopiesTheFilesAndImages(string download)
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            {
                string url = server.Url.ToString();
                Dictionary<string, string> config = Config(url, new long[] { 2 }, "*");
                config[Constants.CollectUsingDownloadMethod] = download;

                Run run = Collect(config);

                Assert.Equal("", Errors(run));
                Assert.Equal("report.txt(scan.zyxmltiff+scan_0001.tif)", run.Documents);
                Assert.All(run.Files, file => Assert.Equal(File.ReadAllBytes(Path.Combine(SampleData, "Natives", "2", Path.GetFileName(file))), File.ReadAllBytes(file)));
                var common = run.Collected.Single().Document.MetaData.Common;
                Assert.Equal(new[] { url, "2", "10", "01", "Ann Smith" }, new[] { "zz_lr_uri", "zz_lr_matter_id", "source_family", "source_ep", "author" }.Select(n => common[n]));
            }
        }

        [Theory]
        [InlineData("name:a.eml", "name:a*", "a.eml a1.txt a2.txt a2x.txt")]
        [InlineData("name:a*", "name:a2x.txt", "a.eml(a1.txt, a2.txt, a2x.txt)")]
        public void DocumentMatchedByTwoQueriesIsCollectedOnce(string first, string second, string documents)
        {
            using (var server = new ReviewServer(data, FreePort()))
            {
                Dictionary<string, string> config = Config(server.Url.ToString(), new long[] { 9 }, "");
                config[Constants.Queries] = LegalReviewCollectorSettings.BuildQueriesConfigXml(new[] { first, second });

                Run run = Collect(config);

                Assert.Equal("", Errors(run));
                Assert.Equal(documents, run.Documents);
            }
        }

        [Fact]
        public void SourcesWhoseUrlAndMatterRunTogetherAreBothCollected()
        {
            // http://localhost:P with matter 12 and http://localhost:P1 with matter 2 both read
            // "http://localhost:P12" when joined without a separator.
            var random = new Random();
            while (true)
            {
                int port = random.Next(2000, 6500);
                var listeners = new[] { new TcpListener(IPAddress.Loopback, port), new TcpListener(IPAddress.Loopback, port * 10 + 1) };
                try
                {
                    Array.ForEach(listeners, l => l.Start());
                }
                catch (SocketException)
                {
                    continue;
                }
                finally
                {
                    Array.ForEach(listeners, l => l.Stop());
                }

                using (new ReviewServer(data, port))
                using (new ReviewServer(data, port * 10 + 1))
                {
                    Dictionary<string, string> config = Config("", new long[0], "*");
                    config[Constants.LegalReviewSources] = LegalReviewCollectorSettings.BuildSourcesConfigXml(new Dictionary<string, IEnumerable<long>>
                    {
                        ["http://localhost:" + port] = new long[] { 12 },
                        ["http://localhost:" + port + "1"] = new long[] { 2 }
                    });

                    Run run = Collect(config);

                    Assert.Equal("", Errors(run));
                    Assert.Equal("a.txt b.txt", run.Documents);
                }
                return;
            }
        }

        [Fact]
        public void FieldNamesOfTheMatterAreMatchedWithoutCase()
        {
            using (var server = new ReviewServer(data, FreePort()))
            {
                Dictionary<string, string> config = Config(server.Url.ToString(), new long[] { 8 }, "*");
                config[Constants.IgnoredFields] = "<IgnoredFields><Field name='Author'/></IgnoredFields>";

                Run run = Collect(config);

                Assert.Equal("", Errors(run));
                Assert.Equal("Jane Doe", run.Collected.Single().Document.MetaData.Common["Owner"]);

                // Without Author ignored, Custodian and Author would both be stored as Owner.
                config[Constants.IgnoredFields] = "<IgnoredFields/>";
                run = Collect(config);

                Assert.Empty(run.Collected);
                Assert.Contains("'custodian', 'author' used alias 'Owner'", Errors(run));
            }
        }

        [Fact]
        public void DownloadedFileKeepsItsNameWithoutTheQuotes()
        {
            using (var server = new ReviewServer(data, FreePort()))
            {
                Dictionary<string, string> config = Config(server.Url.ToString(), new long[] { 7 }, "*");
                config[Constants.CollectUsingDownloadMethod] = "true";

                Run run = Collect(config);

                Assert.Equal("", Errors(run));
                Assert.Equal("mail.eml(memo.txt, notes 3.txt)", run.Documents);
            }
        }

        [Fact]
        public void NoFurtherPageIsFetchedOnceThePipelineHasFaulted()
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            {
                Dictionary<string, string> config = Config(server.Url.ToString(), new long[] { 1 }, "*");
                config[Constants.ResultPageSize] = "1";
                config[Constants.DocumentPages_BufferRecordsCount] = "1";
                config[Constants.DocumentFound_MaxDegreeOfParallelism] = "1";
                config[Constants.DocumentFound_BoundedCapacity] = "1";
                int calls = 0;
                var collector = new LegalReviewCollector(
                    url => new LegalReviewClientDecoratorProxy(LegalReviewClient.Create(url), () => { calls++; return new DummyIDisposable(); }),
                    (url, destination) => new LegalReviewDocumentsStorage(destination, url, null));

                // The handler fails after the next pages are read, so the pipeline is full when it
                // faults.
                Run run = Collect(config, collector, e => { Thread.Sleep(100); throw new InvalidOperationException("handler failed"); });

                Assert.Contains("handler failed", run.Errors.Single().InnerException.ToString());
                // Four documents in pages of one: the matter, the snapshot and five pages when every
                // page is read.
                Assert.InRange(calls, 3, 5);
                Assert.True(run.Finished);
            }
        }

        [Fact]
        public void BlankEntryOfTheHashFieldsIsDropped()
        {
            using (var server = new ReviewServer(data, FreePort()))
            {
                Dictionary<string, string> config = Config(server.Url.ToString(), new long[] { 7 }, "name:mail.eml");
                config[Constants.OverriddenMetadataHashFields] = "zz_lr_uri; ;source_ep";

                Run run = Collect(config);

                Assert.Equal("", Errors(run));
                Assert.Equal(64, ((IMetadataHashOverride)run.Collected.Single().Document).OverriddenMetadataHash.Length);
            }
        }
    }
}
