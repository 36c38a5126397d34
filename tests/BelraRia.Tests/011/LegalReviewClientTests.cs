using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelraRia.EDiscovery.Review.API.ClientLibrary;
using BelraRia.EDiscovery.Review.API.Contracts.V1;
using LegalReviewServer;
using Xunit;
using static BelraRia.Tests.LocalServer;
using Record = BelraRia.EDiscovery.Review.API.ClientLibrary.Record;

namespace BelraRia.Tests.ReviewClient
{
    public class LegalReviewClientTests
    {
        static Record[] ReadAll(ILegalReviewClient client, long matterId, string query, ExpandFamilyMode mode, string[] fields)
        {
            long snapshotId = client.GetSnapshot(matterId, query, mode).SnapshotId;
            var records = new List<Record>();
            Record[] page;
            do
            {
                page = client.GetDocuments(matterId, snapshotId, fields, 2, records.Count).Records;
                records.AddRange(page);
            } while (page.Length == 2);
            return records.ToArray();
        }

        [Fact]
        public void ClientReadsMattersSnapshotsQueriesAndDownloads()
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            using (var client = LegalReviewClient.Create(server.Url, CredentialCache.DefaultNetworkCredentials))
            {
                Assert.Equal(new[] { "1 Acme v. Borden", "2 Borden internal review" }, client.GetMatters().Select(m => m.Id + " " + m.Name));
                MatterDefinition definition = client.GetMatterDefinition(1);
                WellKnownFields known = definition.WellKnownFields;
                Assert.Equal("docid familyid parentid views extractionpath", string.Join(" ", known.Id, known.Family, known.Parent, known.MimeTypeAndPath, known.ExtractionPath));
                Assert.Contains(definition.Fields, f => f.FieldName == "datesent" && f.IndexName == "DateSent");
                Assert.Contains("Matter 99 does not exist", Xunit.Record.Exception(() => client.GetMatterDefinition(99)).Message);

                // Rows as "id", * when matched, ? when a missing relative, - when a hidden one.
                string[] fields = { "docid", "views", "extractionpath", "datesent", "pagecount", "tags" };
                string Rows(string query, ExpandFamilyMode mode) => string.Join(" ", ReadAll(client, 1, query, mode, fields).Select(r => r.GetValue<long>(0)
                    + (r.IsMatched ? "*" : "") + (r.ReasonIsVirtual == ReasonIsVirtual.IsMissing ? "?" : r.ReasonIsVirtual == ReasonIsVirtual.IsHidden ? "-" : "")));
                Assert.Equal("2* 5*", Rows("name:budget.txt OR notes", ExpandFamilyMode.None));
                Assert.Equal("1 2* 40? 5*", Rows("name:budget.txt OR notes", ExpandFamilyMode.ToParent));
                Assert.Equal("1 2* 5*", Rows("name:budget.txt OR notes", ExpandFamilyMode.ToParentSkipMissing));
                Assert.Equal("1 2* 3- 40? 5*", Rows("name:budget.txt OR notes", ExpandFamilyMode.Full));
                Assert.Equal("1* 2 3-", Rows("custodian:\"jane doe\" AND NOT extension:txt", ExpandFamilyMode.ToChildren));

                Record[] records = ReadAll(client, 1, "name:budget.txt", ExpandFamilyMode.ToParent, fields);
                var view = (ProductionDocumentInfoFieldValue)((object[])records[0].GetRawValue(1)).Single();
                Assert.Equal("message/rfc822", view.MimeType);
                Assert.Equal(Path.Combine(SampleData, "Natives", "1", "kickoff.eml"), view.Path);
                Assert.Equal(new byte[] { 1 }, records[0].GetRawValue(2));
                Assert.Equal(new DateTime(2024, 3, 4, 9, 15, 0, DateTimeKind.Utc), records[0].GetRawValue(3));
                Assert.Equal(1, records[0].GetRawValue(4));
                Assert.Equal("Review", ((FieldValueInfo)((object[])records[0][5])[1]).ValueGroup);
                Assert.Equal(new object[] { "Responsive", "Hot" }, records[0].GetRawValue(5));

                using (var web = new WebClient())
                {
                    byte[] file = web.DownloadData(new Uri(server.Url, records[1].ViewsDownloadLinks.Single() + "&imageName="));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(SampleData, "Natives", "1", "budget.txt")), file);
                    Assert.Equal("attachment; filename=budget.txt", web.ResponseHeaders["Content-Disposition"]);
                }

                GetQueriesResponse queries = client.GetQueries(new GetQueriesRequest(new[] { 1L }, new FieldsCriteria(false, new[] { "Custodian" })));
                Assert.Equal(new[] { "Jane Doe", "Budget" }, queries[1].Select(q => q.SavedName));

                ValidateQueriesResponse validation = client.ValidateQueries(new ValidateQueriesRequest(new List<long> { 1, 2 }, new List<string> { "*", "custodian:x", "(ext:txt OR" }));
                Assert.Equal(new[] { "custodian:x: Unknown field 'custodian'@0", "(ext:txt OR: Unknown field 'ext'@1, A term is expected@11, Missing ')'@0" },
                    validation.InvalidQueries.Select(q => q.Query + ": " + string.Join(", ", q.ErrorMessages.Zip(q.ErrorOffsets, (m, o) => m + "@" + o))));
            }
        }

        [Fact]
        public void PageWithLongTextAndLargeBytesIsRead()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string text = new string('x', 10000);
                File.WriteAllText(Path.Combine(folder, "Matters.xml"), "<matters><matter id='7' name='Large'><field name='id' type='long' role='Id'/>"
                    + "<field name='body'/><field name='blob' type='bytes'/><document id='1'><body>" + text + "</body><blob>"
                    + string.Concat(Enumerable.Repeat("ab", 20000)) + "</blob></document></matter></matters>");
                using (var server = new ReviewServer(folder, FreePort()))
                using (var client = LegalReviewClient.Create(server.Url, CredentialCache.DefaultNetworkCredentials))
                {
                    Record record = ReadAll(client, 7, "*", ExpandFamilyMode.None, new[] { "body", "blob" }).Single();
                    Assert.Equal(text, record.GetRawValue(0));
                    Assert.Equal(20000, ((byte[])record.GetRawValue(1)).Length);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LoneAndSeveralBatesValuesAreRead()
        {
            using (var server = new ReviewServer(SampleData, FreePort()))
            using (var client = LegalReviewClient.Create(server.Url, CredentialCache.DefaultNetworkCredentials))
            {
                Record[] records = ReadAll(client, 1, "custodian:*", ExpandFamilyMode.None, new[] { "docid", "bates" });
                var lone = (BatesFieldValue)records.Single(r => r.GetValue<long>(0) == 1).GetRawValue(1);
                Assert.Equal("ACME000001 First production Finished", lone.BatesStart + " " + lone.ProductionInfo.Name + " " + lone.ProductionInfo.State);
                var several = (object[])records.Single(r => r.GetValue<long>(0) == 4).GetRawValue(1);
                Assert.Equal(new[] { "ACME000002", "BRD000101" }, several.Cast<BatesFieldValue>().Select(b => b.BatesStart));
            }
        }

        [Fact]
        public void ChangedPasswordIsSent()
        {
            // A listener that asks for Basic authentication shows which password the channel sends.
            int port = FreePort();
            var listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic };
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            try
            {
                string PasswordSent(string password)
                {
                    var facade = WebServiceUtils.CreateService<ILegalReviewFacade>("http://localhost:" + port + "/API/V1/Facade.svc",
                        new NetworkCredential("alice", password, "corp"), TimeSpan.FromSeconds(10));
                    Task<HttpListenerContext> request = listener.GetContextAsync();
                    Task<Exception> call = Task.Run(() => Xunit.Record.Exception(() => facade.GetMatters()));
                    if (Task.WaitAny(request, call) == 1)
                    {
                        throw call.Result;
                    }
                    request.Result.Response.StatusCode = 500;
                    request.Result.Response.Close();
                    call.Wait();
                    return ((HttpListenerBasicIdentity)request.Result.User.Identity).Password;
                }

                Assert.Equal("old secret", PasswordSent("old secret"));
                Assert.Equal("new secret", PasswordSent("new secret"));
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
