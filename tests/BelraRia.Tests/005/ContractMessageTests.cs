/*
 * Round-trip tests for message contracts: processing messages inside a DataMessageCollection,
 * document-deletion request and result messages, and audit messages. Each is written and read back
 * through Wire.RoundTrip, often typed as its base class, so the serializer has to restore the
 * concrete derived type from what it knows of the base. The remaining tests check that audit
 * Validate rejects missing fields, and that friendly audit names come from a resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Contracts.Audit;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.DocumentDeletion;
using BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages;
using Xunit;

namespace BelraRia.Tests.Contracts
{
    /// <summary>
    /// Shared by the contract tests in this namespace to mimic a service boundary.
    /// </summary>
    internal static class Wire
    {
        /// <summary>Writes and reads back a value the way a WCF endpoint or queue does.</summary>
        public static T RoundTrip<T>(T value)
        {
            // The serializer is built for T, so when T is a base type the derived types must be
            // known to it for ReadObject to restore them.
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // The stream must be rewound, or ReadObject would start at the end of the written
                // data.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }

    public class ContractMessageTests
    {
        [Fact]
        public void ProcessingMessages_SurviveTheWireAsTheirBaseType()
        {
            var service = Guid.NewGuid();
            var jobGuid = Guid.NewGuid();
            var location = Guid.NewGuid();
            // 12 is passed as the version id, as the later VersionId check shows.
            var start = new StartNewJobWithGuidMessage(12, jobGuid);
            var collection = new DataMessageCollection(service, new List<DataMessageBase>
            {
                start,
                new ScheduleActionMessage(new long[] { 3, 4 }),
                new RescheduleActions(service, new List<long> { 9 }),
                new ExternalDocumentReportMessage(location, new[] { jobGuid }),
            });

            // Serialized as the abstract base type, then cast back to the collection.
            var back = (DataMessageCollection)Wire.RoundTrip<DataMessageBase>(collection);

            Assert.Equal(service, back.ProcessingServiceId);
            // CorrelationId and CreationTime must keep the sender's values rather than being
            // regenerated on deserialization.
            Assert.Equal(collection.CorrelationId, back.CorrelationId);
            Assert.Equal(collection.CreationTime, back.CreationTime);
            var messages = back.Messages.ToList();
            var startBack = Assert.IsType<StartNewJobWithGuidMessage>(messages[0]);
            Assert.Equal(12, startBack.VersionId);
            Assert.Equal(jobGuid, startBack.JobGuid);
            // Inner messages keep their own correlation ids through the round trip as well.
            Assert.Equal(start.CorrelationId, startBack.CorrelationId);
            Assert.Equal(new long[] { 3, 4 }, Assert.IsType<ScheduleActionMessage>(messages[1]).ActionIds);
            Assert.Equal(new long[] { 9 }, Assert.IsType<RescheduleActions>(messages[2]).Actions);
            var report = Assert.IsType<ExternalDocumentReportMessage>(messages[3]);
            Assert.Equal(location, report.ExternalLocation);
            Assert.Equal(new[] { jobGuid }, report.CompletedExternalDocuments);
        }

        [Fact]
        public void DocumentDeletionMessages_SurviveTheWire()
        {
            var index = Guid.NewGuid();
            var context = new OperationContext();
            context.Data["user"] = "ann";
            var request = new ProcessingDocumentDeletionMessage
            {
                TaskId = "t1", SkipPriority = 2, MatterId = 7, ProcessingMatterId = 70, OperationContext = context,
                DocumentsToDelete = new[] { new DocumentDeletionInfoDto { DocumentId = 5, OriginalDocumentId = 4, Index = index, ViewMimeType = "image/tiff" } },
            };
            var result = new DocumentDeletionResultMessage
            {
                TaskId = "t1", MatterId = 7, ApplyLevel = ApplyLevelDto.Document, DocumentsToDelete = new long[] { 5, 6 },
                Result = new DocumentDeletionResultDto(),
            };
            // The result's failed and skipped lists exist right after construction, so items can
            // be added directly.
            result.Result.FailedDocuments.Add(new FailedDocumentInfoDto { DocumentId = 6, Error = "locked" });
            result.Result.SkipedDocuments.Add(new SkippedDocumentInfoDto { DocumentId = 5, SkipReason = "index" });

            // The request is serialized as its generic base over DocumentDeletionInfoDto and must
            // come back as the processing variant.
            var requestBack = Assert.IsType<ProcessingDocumentDeletionMessage>(Wire.RoundTrip<DocumentDeletionMessageBase<DocumentDeletionInfoDto>>(request));
            var resultBack = Wire.RoundTrip(result);

            Assert.Equal(("t1", 2, 7L, (long?)70, "ann"), (requestBack.TaskId, requestBack.SkipPriority, requestBack.MatterId, requestBack.ProcessingMatterId, requestBack.OperationContext.Data["user"]));
            var document = Assert.Single(requestBack.DocumentsToDelete);
            Assert.Equal((5L, 4L, index, "image/tiff"), (document.DocumentId, document.OriginalDocumentId, document.Index, document.ViewMimeType));
            // The long-typed base resolves to the review variant the same way.
            Assert.IsType<ReviewDocumentDeletionMessage>(Wire.RoundTrip<DocumentDeletionMessageBase<long>>(new ReviewDocumentDeletionMessage { DocumentsToDelete = new long[] { 1 } }));
            Assert.Equal(new long[] { 5, 6 }, resultBack.DocumentsToDelete);
            Assert.Equal("locked", Assert.Single(resultBack.Result.FailedDocuments).Error);
            Assert.Equal("index", Assert.Single(resultBack.Result.SkipedDocuments).SkipReason);
            // The untouched scheduled list reads back as empty, not null.
            Assert.Empty(resultBack.Result.ScheduledDocuments);
        }

        [Fact]
        public void AuditMessages_SurviveTheWireAsTheirBaseType()
        {
            var session = Guid.NewGuid();
            // A fixed UTC time so the round-tripped OperationTime compares equal.
            var time = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc);
            var untag = new BulkUnTagAuditMessage(new byte[] { 1, 2 }, new List<long> { 8, 9 })
            {
                MatterId = 4, UserIdentityName = "ann", UserSessionId = session, OperationTime = time, ContextHash = "h",
            };
            var messages = new List<AuditMessageBase>
            {
                untag,
                new ChangeTagAuditMessage(new byte[] { 3 }, new List<long> { 1 }) { MatterId = 4, UserIdentityName = "bob" },
                new OperationResultAuditMessage(new byte[0]) { MatterId = 5, UserIdentityName = "ann" },
            };

            // A list typed by the audit base class holding three different derived messages.
            var back = Wire.RoundTrip(messages);

            var untagBack = Assert.IsType<BulkUnTagAuditMessage>(back[0]);
            // Common audit fields, including the nullable session id and the context hash, must
            // all survive.
            Assert.Equal((4L, "ann", (Guid?)session, time, "h"), (untagBack.MatterId, untagBack.UserIdentityName, untagBack.UserSessionId, untagBack.OperationTime, untagBack.ContextHash));
            Assert.Equal(new byte[] { 1, 2 }, untagBack.Payload);
            Assert.Equal(new long[] { 8, 9 }, untagBack.DocumentIds);
            Assert.Equal(new long[] { 1 }, Assert.IsType<ChangeTagAuditMessage>(back[1]).DocumentIds);
            Assert.Equal(5, Assert.IsType<OperationResultAuditMessage>(back[2]).MatterId);
        }

        [Fact]
        public void AuditValidate_RejectsMissingUserMatterOrPayload()
        {
            // An empty user name passes validation, as does an empty payload; only missing values
            // are rejected.
            new SearchAuditMessage(new byte[0]) { MatterId = 1, UserIdentityName = "" }.Validate();

            // These cases fail in turn for a null user name, an unset matter id and a null
            // payload.
            Assert.Throws<InvalidOperationException>(() => new SearchAuditMessage(new byte[0]) { MatterId = 1 }.Validate());
            Assert.Throws<InvalidOperationException>(() => new SearchAuditMessage(new byte[0]) { UserIdentityName = "ann" }.Validate());
            Assert.Throws<InvalidOperationException>(() => new SearchAuditMessage(null) { MatterId = 1, UserIdentityName = "ann" }.Validate());
        }

        [Fact]
        public void FriendlyNames_AreReadFromTheEmbeddedResource()
        {
            // Friendly names come from resource strings looked up by the AuditRecordType name;
            // UnsetTag reads "Tag removed".
            Assert.Equal("Skip list edited", AuditRecordTypeFriendlyNames.AutoClassificationRuleChange);
            Assert.Equal("Production", AuditRecordTypeFriendlyNames.Produce);
            Assert.Equal("Tag removed", AuditRecordTypeFriendlyNames.ResourceManager.GetString(AuditRecordType.UnsetTag.ToString()));
        }
    }
}
