/*
 * A WCF service contract for legal review. It lists matters, builds a snapshot from a query, pages
 * that snapshot's documents, reads a matter definition, and lists or validates queries.
 * GetSnapshot returns a SnapshotId, and GetDocuments takes a snapshot id with take and skip.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Review.API.Contracts.V1
{
[ServiceContract]
public interface ILegalReviewFacade
{
[OperationContract]
IList<MatterInfoDto> GetMatters();

[OperationContract]
GetSnapshotResponseDto GetSnapshot(long matterId, string query, ExpandFamilyModeDto expandFamilyMode);

[OperationContract]
GetDocumentsResponseDto GetDocuments(long matterId, long snapshotId, string[] selectFields, int take, long skip);

[OperationContract]
MatterDefinitionDto GetMatterDefinition(long matterId);

[OperationContract]
GetQueriesResponseDto GetQueries(GetQueriesRequestDto request);

[OperationContract]
ValidateQueriesResponseDto ValidateQueries(ValidateQueriesRequestDto request);
}
}
