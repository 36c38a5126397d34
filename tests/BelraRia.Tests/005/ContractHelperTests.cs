/*
 * Tests helper logic on shared contract types: job-state names and id mapping, ValidationResult
 * sent as XML, versioned content carrying a registered type, value equality for Paging, VersionDto
 * and ColorDto, status and file-kind predicates, JobData location handling, and
 * OperationParameters copying its context. Many tests pass values through Wire.RoundTrip, the
 * DataContractSerializer helper in the same namespace, to check what survives serialization and
 * what is reset. Small builders create LocationData and JobData with fixed arguments, so that only
 * the field under test varies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using BelraRia.EDiscovery.Common.Contracts.Common;
using BelraRia.EDiscovery.Common.Contracts.Processing;
using BelraRia.EDiscovery.Common.Contracts.Processing.Locations;
using BelraRia.EDiscovery.Common.Contracts.Production;
using BelraRia.EDiscovery.Review.Shared.Contracts.Common;
using Xunit;

namespace BelraRia.Tests.Contracts
{
    /// <summary>
    /// A plain type with no data-contract attributes, handed to ValidationResult.Parse as the type
    /// of the extended validation info.
    /// </summary>
    public class FieldHint
    {
        public string Field { get; set; }
    }

    /// <summary>
    /// Must be registered with VersionedContentDto before a round trip so the serializer can
    /// rebuild it as content.
    /// </summary>
    [DataContract]
    public class VersionedNote
    {
        [DataMember]
        public string Text { get; set; }
    }

    public class ContractHelperTests
    {
        private static LocationData Location(Guid? external) =>
            new LocationData("ann", "mail", @"\\share\ann", "<s/>", "*.msg", Guid.NewGuid(), external);

        private static JobData Job(Dictionary<long, LocationData> locations) =>
            new JobData(1, Guid.NewGuid(), 2, 3, "matter", @"\\share", "idx", locations, new Dictionary<long, PerformerData>(), 0.5, null, 4, "<f/>", "<p/>", true, 1000);

        [Fact]
        public void JobStates_NameAndResolveIds()
        {
            Assert.Equal("LegalReviewCompleting", JobStates.GetStateName(JobStates.LegalReviewCompleting));
            // An id the helper does not recognise gets the fallback name "WRONG JOB STATE", while
            // mapping an unknown id to JobStateId throws a plain Exception.
            Assert.Equal("WRONG JOB STATE", JobStates.GetStateName(7));
            Assert.Equal(JobStateId.Canceled, JobStates.GetJobStateId(JobStates.Canceled));
            Assert.Throws<Exception>(() => JobStates.GetJobStateId(-1));
        }

        [Fact]
        public void ValidationResult_TravelsAsXmlAndBadXmlBecomesAnError()
        {
            var sent = new ValidationResult { ErrorMessage = "bad path", ErrorFieldId = "Path", ExtendedValidationInfo = new FieldHint { Field = "Path" } };

            var back = ValidationResult.Parse(sent.ToXmlString(), typeof(FieldHint));
            // Malformed XML does not throw; it becomes a result whose error message reads "Server
            // returned wrong response".
            var garbage = ValidationResult.Parse("<nope");

            Assert.True(back.HasError);
            Assert.Equal(("bad path", "Path"), (back.ErrorMessage, back.ErrorFieldId));
            Assert.Equal("Path", Assert.IsType<FieldHint>(back.ExtendedValidationInfo).Field);
            Assert.Equal("Server returned wrong response", garbage.ErrorMessage);
        }

        [Fact]
        public void VersionedContent_CarriesARegisteredContentType()
        {
            // Registration has to come first, or the content type is unknown to the serializer.
            VersionedContentDto.RegisterContentType(typeof(VersionedNote));

            var back = Wire.RoundTrip(new VersionedContentDto(new VersionDto(2, 3), new VersionedNote { Text = "hi" }));

            Assert.Equal("2.3", back.Version.VersionString);
            Assert.Equal("hi", Assert.IsType<VersionedNote>(back.Content).Text);
            // A default-constructed DTO reports version 1.0.
            Assert.Equal(new VersionDto(1, 0), new VersionedContentDto().Version);
        }

        [Fact]
        public void PagingAndVersion_CompareByValue()
        {
            // IncludeTotalCount takes no part in equality or the hash code, whereas page size
            // does: 10 and null differ.
            Assert.Equal(new Paging(2, 10, false), new Paging(2, 10, true));
            Assert.Equal(new Paging(2, 10, false).GetHashCode(), new Paging(2, 10, true).GetHashCode());
            Assert.NotEqual(new Paging(2, 10, false), new Paging(2, null, false));
            Assert.True(Paging.NoPaging(true).IncludeTotalCount);
            // Component order matters, so 2.3 and 3.2 are different versions.
            Assert.NotEqual(new VersionDto(2, 3), new VersionDto(3, 2));
        }

        [Fact]
        public void Color_PacksArgbBothWays()
        {
            // 0xFFFF0000 as a signed int is negative, so unchecked is needed; it unpacks to A 255,
            // R 255, G 0, B 0 and prints as eight hex digits in ARGB order.
            var red = ColorDto.FromArgb(unchecked((int)0xFFFF0000));

            Assert.Equal((255, 255, 0, 0), (red.A, red.R, red.G, red.B));
            Assert.Equal("FFFF0000", red.ToString());
            Assert.Equal(unchecked((int)0xFFFF0000), ColorDto.FromArgb(255, 255, 0, 0).ToArgb());
            Assert.Equal(red, ColorDto.FromArgb(255, 255, 0, 0));
        }

        [Fact]
        public void StatusAndFileKindHelpers_TellFinalStatesAndImages()
        {
            Assert.True(new ProducedFile { Type = ProducedFileType.AsPicture }.IsImage());
            Assert.True(new ProducedFile { Type = ProducedFileType.MultiPageImage }.IsImage());
            Assert.False(new ProducedFile { Type = ProducedFileType.Text }.IsImage());
            // Finished counts as terminal and Cancelling does not; likewise, Canceled is a final
            // location status and InProgress is not.
            Assert.True(ProductionStatusDto.Finished.IsTerminalState());
            Assert.False(ProductionStatusDto.Cancelling.IsTerminalState());
            Assert.True(LocationStatus.Canceled.IsFinalStatus());
            Assert.False(LocationStatus.InProgress.IsFinalStatus());
        }

        [Fact]
        public void JobData_EmptyJobAndAddLocationKeepsFirstAndCopies()
        {
            var first = Location(null);
            var locations = new Dictionary<long, LocationData> { [1] = first };
            var job = Job(locations);

            // Adding key 1 again keeps the first location, and key 2 is added.
            job.AddLocation(1, Location(null));
            job.AddLocation(2, Location(null));

            Assert.False(JobData.EmptyJob.IsJobExists);
            Assert.True(job.IsJobExists);
            Assert.Same(first, job.Locations[1]);
            Assert.Equal(2, job.Locations.Count);
            // The caller's dictionary still holds one entry, so JobData adds to its own copy
            // rather than the passed-in dictionary.
            Assert.Single(locations);
        }

        [Fact]
        public void OperationParameters_CopyTheContextAndDropTheTokenOnTheWire()
        {
            var source = new OperationContext();
            source.Data["tenant"] = "a";
            var parameters = new OperationParameters<long[]>("s1", new long[] { 5 }, 250, source, new CancellationTokenSource().Token);
            // Changing the source context after construction must not reach the parameters, which
            // hold their own copy of the context.
            source.Data["tenant"] = "b";

            var back = Wire.RoundTrip(parameters);

            Assert.Equal("a", parameters.Context.Data["tenant"]);
            Assert.True(parameters.CancellationToken.CanBeCanceled);
            Assert.Equal(("s1", (int?)250, "a"), (back.SessionId, back.WaitTimeMilliseconds, back.Context.Data["tenant"]));
            Assert.Equal(new long[] { 5 }, back.Parameters);
            // The cancellation token is not carried over; after the round trip it is the default
            // token, which cannot be cancelled.
            Assert.False(back.CancellationToken.CanBeCanceled);
        }

        [Fact]
        public void ColorEquals_TellsApartColoursWithEqualHexHashes()
        {
            // Equality must compare the colour values themselves, so these two distinct ARGB
            // values must not be equal.
            Assert.NotEqual(ColorDto.FromArgb(unchecked((int)0xFF0054AC)), ColorDto.FromArgb(unchecked((int)0xFF00D90B)));
        }

        [Fact]
        public void JobData_StillExistsAfterTheWire()
        {
            // IsJobExists for a real job must still read true after deserialization, even with no
            // locations.
            Assert.True(Wire.RoundTrip(Job(new Dictionary<long, LocationData>())).IsJobExists);
        }

        [Fact]
        public void LocationData_KeepsExternalLocationGuidOverTheWire()
        {
            var external = Guid.NewGuid();

            var back = Wire.RoundTrip(Location(external));

            Assert.Equal(external, back.ExternalLocationGuid);
            Assert.Equal("*.msg", back.LocationPatternGroups);
        }
    }
}
