using System;
using System.Net;
using System.Collections.Generic;
using BelraRia.EDiscovery.Review.API.Contracts.V1;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Provides API for Facade service
    /// </summary>
    public sealed class LegalReviewClient : ILegalReviewClient, IDisposable
    {
        private const string ServiceUriTemplate = "{0}/API/V1/Facade.svc";
        private readonly ILegalReviewFacade facade;

        /// <summary>
        /// Creates a LegalReview client for Facade service
        /// </summary>
        /// <param name="legalReviewUri">
        /// LegalReview server uri
        /// <example>http://localhost</example>
        /// </param>
        /// <param name="credential">
        /// Authentication credentials
        /// </param>
        /// <param name="timeout">
        /// Timeout value for service operations (send and receive)
        /// </param>
        /// <returns>
        /// LegalReview Facade API
        /// </returns>
        public static ILegalReviewClient Create(Uri legalReviewUri, NetworkCredential credential = null, TimeSpan? timeout = null)
        {
            if (legalReviewUri == null)
            {
                throw new ArgumentNullException(nameof(legalReviewUri));
            }

            // The proxy is created once per client and used for every call. Close it with
            // CloseOrAbort or Dispose.
            var client = WebServiceUtils.CreateService<ILegalReviewFacade>(
                string.Format(ServiceUriTemplate, legalReviewUri.ToString().TrimEnd('/')), credential, timeout);
            return new LegalReviewClient(client);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="LegalReviewClient"></see>
        /// </summary>
        /// <param name="facade">
        /// A contract instance
        /// </param>
        private LegalReviewClient(ILegalReviewFacade facade)
        {
            this.facade = facade;
        }

        /// <inheritdoc />
        public IEnumerable<MatterInfo> GetMatters()
        {
            var matters = facade.GetMatters();
            return Converters.ConvertFromDto(matters);
        }

        /// <inheritdoc />
        public GetSnapshotResponse GetSnapshot(long matterId, string query, ExpandFamilyMode expandFamilyMode)
        {
            // The mode is converted before the remote call, so an unsupported mode throws locally
            // and never reaches the service.
            var expandFamilyModeDto = Converters.ConvertFamilyModeToDto(expandFamilyMode);
            var responseDto = facade.GetSnapshot(matterId, query, expandFamilyModeDto);
            return new GetSnapshotResponse { SnapshotId = responseDto.SnapshotId };
        }

        /// <inheritdoc />
        public GetDocumentsResponse GetDocuments(long matterId, long snapshotId, string[] selectFields, int take, long skip)
        {
            var response = facade.GetDocuments(matterId, snapshotId, selectFields, take, skip);

            // The Fields order matches each record's value order, so Record indexes line up with
            // Fields.
            return new GetDocumentsResponse
            {
                Records = Converters.ConvertFromDto(response.Records),
                Fields = response.Fields,
            };
        }

        /// <inheritdoc />
        public MatterDefinition GetMatterDefinition(long matterId)
        {
            var definitionDto = facade.GetMatterDefinition(matterId);

            return Converters.ConvertFromDto(definitionDto);
        }

        /// <inheritdoc />
        public GetQueriesResponse GetQueries(GetQueriesRequest request)
        {
            var requestDto = Converters.ConvertToDto(request);
            return Converters.ConvertFromDto(facade.GetQueries(requestDto));
        }

        /// <inheritdoc />
        public ValidateQueriesResponse ValidateQueries(ValidateQueriesRequest request)
        {
            var requestDto = Converters.ConvertToDto(request);
            var resultDto = facade.ValidateQueries(requestDto);
            return Converters.ConvertFromDto(resultDto);
        }

        /// <inheritdoc />
        public void CloseOrAbort()
        {
            // A faulted WCF channel throws on Close. Abort then frees it without a graceful close,
            // and the exception is swallowed.
            var channel = facade as System.ServiceModel.Channels.IChannel;
            try
            {
                if (channel != null)
                {
                    channel.Close();
                }
            }
            catch
            {
                if (channel != null)
                {
                    channel.Abort();
                }
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose(true) closes the proxy, or aborts it when it is faulted. The finalizer passes
            // false and touches no managed state.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A faulted proxy throws on Dispose and stays allocated, so it is aborted instead.
                CloseOrAbort();
            }
        }

        ~LegalReviewClient()
        {
            Dispose(false);
        }
    }
}
