// Stands in for the review server's ILegalReviewFacade service: matters, their definitions,
// snapshots of query results with families expanded, pages of documents, saved queries and query
// validation, all worked out from the loaded data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using BelraRia.EDiscovery.Review.API.Contracts.V1;

namespace LegalReviewServer
{
    /// <summary>
    /// Answers review-service calls from an in-memory list of matters, as one shared instance that
    /// may serve calls at once, so the snapshot table is locked and snapshot ids come from
    /// Interlocked.Increment. GetSnapshot parses the query against the matter, turning any parse
    /// error into a FaultException. It keeps the matching documents that are neither missing nor
    /// hidden, adds relatives by the expand mode, and stores the rows sorted by Order along with
    /// the matched set. GetDocuments needs the snapshot's own matter id and pages its rows with
    /// skip and take. It flags missing or hidden rows as virtual and gives download links only for
    /// the other rows. GetQueries and ValidateQueries reuse the parser to filter queries by field
    /// and to report errors.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class LegalReviewFacade : ILegalReviewFacade
    {
        /// <summary>
        /// A fixed, ordered result: the rows of a matter and which of them the query matched.
        /// </summary>
        private class Snapshot
        {
            public long MatterId;
            public List<DocNode> Rows;
            public HashSet<DocNode> Matched;
        }

        private readonly List<Matter> matters;
        private readonly Dictionary<long, Snapshot> snapshots = new Dictionary<long, Snapshot>();
        private long lastSnapshotId;

        internal LegalReviewFacade(List<Matter> matters)
        {
            this.matters = matters;
        }

        public IList<MatterInfoDto> GetMatters()
        {
            return matters.Select(m => new MatterInfoDto { Id = m.Id, Name = m.Name }).ToList();
        }

        public MatterDefinitionDto GetMatterDefinition(long matterId)
        {
            Matter matter = FindMatter(matterId);
            var wellKnownFields = new WellKnownFieldsDto();
            foreach (FieldDef field in matter.Fields.Where(f => f.Role != null))
            {
                typeof(WellKnownFieldsDto).GetProperty(field.Role).SetValue(wellKnownFields, field.Name);
            }
            return new MatterDefinitionDto
            {
                MatterId = matter.Id,
                MatterName = matter.Name,
                WellKnownFields = wellKnownFields,
                Fields = matter.Fields.Select(f => new FieldInfoDto { FieldName = f.Name, IndexName = f.IndexName }).ToList()
            };
        }

        public GetSnapshotResponseDto GetSnapshot(long matterId, string query, ExpandFamilyModeDto expandFamilyMode)
        {
            Matter matter = FindMatter(matterId);
            ParsedQuery parsed = QueryParser.Parse(matter, query);
            if (parsed.Errors.Count > 0)
            {
                throw new FaultException("Invalid query: " + string.Join("; ", parsed.Errors));
            }
            var matched = new HashSet<DocNode>(matter.Documents.Where(d => !d.IsMissing && !d.Hidden && parsed.Matches(d)));
            var rows = new HashSet<DocNode>(matched);
            foreach (DocNode doc in matched)
            {
                switch (expandFamilyMode)
                {
                    case ExpandFamilyModeDto.ToParent:
                    case ExpandFamilyModeDto.ToParentSkipMissing:
                        for (DocNode parent = doc.Parent; parent != null; parent = parent.Parent)
                        {
                            if (!(parent.IsMissing && expandFamilyMode == ExpandFamilyModeDto.ToParentSkipMissing))
                            {
                                rows.Add(parent);
                            }
                        }
                        break;
                    case ExpandFamilyModeDto.ToChildren:
                        rows.UnionWith(doc.Descendants);
                        break;
                    case ExpandFamilyModeDto.Full:
                        rows.Add(doc.Root);
                        rows.UnionWith(doc.Root.Descendants);
                        break;
                }
            }
            var snapshot = new Snapshot { MatterId = matterId, Rows = rows.OrderBy(d => d.Order).ToList(), Matched = matched };
            long id = Interlocked.Increment(ref lastSnapshotId);
            lock (snapshots)
            {
                snapshots.Add(id, snapshot);
            }
            return new GetSnapshotResponseDto { SnapshotId = id };
        }

        public GetDocumentsResponseDto GetDocuments(long matterId, long snapshotId, string[] selectFields, int take, long skip)
        {
            Matter matter = FindMatter(matterId);
            Snapshot snapshot;
            lock (snapshots)
            {
                if (!snapshots.TryGetValue(snapshotId, out snapshot) || snapshot.MatterId != matterId)
                {
                    throw new FaultException("Snapshot " + snapshotId + " does not exist in matter " + matterId);
                }
            }
            List<FieldDef> fields = selectFields == null || selectFields.Length == 0
                ? matter.Fields
                : selectFields.Select(name => matter.FindField(name) ?? throw new FaultException("Unknown field '" + name + "'")).ToList();
            return new GetDocumentsResponseDto
            {
                Fields = fields.Select(f => f.Name).ToArray(),
                Records = snapshot.Rows.Skip((int)Math.Min(skip, int.MaxValue)).Take(take).Select(doc =>
                {
                    bool isVirtual = doc.IsMissing || doc.Hidden;
                    return new RecordDto(fields.Select(f => matter.Value(f, doc)).ToArray(), isVirtual,
                        doc.IsMissing ? ReasonIsVirtualDto.IsMissing : doc.Hidden ? ReasonIsVirtualDto.IsHidden : (ReasonIsVirtualDto?)null,
                        snapshot.Matched.Contains(doc))
                    {
                        ViewsDownloadLinks = isVirtual ? null : matter.ViewElements(doc)
                            .Select((view, i) => "API/V1/Download?matterId=" + matter.Id + "&documentId=" + doc.Id + "&view=" + i).ToArray()
                    };
                }).ToArray()
            };
        }

        /// <summary>
        /// A matter's saved and recent queries, those that name only fields the criteria allow.
        /// </summary>
        public GetQueriesResponseDto GetQueries(GetQueriesRequestDto request)
        {
            FieldsCriteriaDto allowed = request.AllowedDocumentFields;
            var result = new Dictionary<long, List<QueryItemDto>>();
            foreach (long matterId in request.MatterIds)
            {
                Matter matter = FindMatter(matterId);
                result[matterId] = matter.Queries
                    .Where(q => allowed == null || allowed.IsStar || QueryParser.Parse(matter, q.Text).Fields
                        .All(f => allowed.FieldNames != null && allowed.FieldNames.Contains(f, StringComparer.OrdinalIgnoreCase)))
                    .Select(q => new QueryItemDto(q.Id, q.Text, "API/V1/Matters/" + matterId + "/Queries/" + q.Id, q.IsSaved, q.Name, q.Timestamp))
                    .ToList();
            }
            return new GetQueriesResponseDto(result);
        }

        /// <summary>
        /// Each query is parsed against every requested matter; one that fails in any of them is
        /// reported once per distinct error.
        /// </summary>
        public ValidateQueriesResponseDto ValidateQueries(ValidateQueriesRequestDto request)
        {
            var response = new ValidateQueriesResponseDto();
            foreach (string query in request.Queries)
            {
                var errors = request.MatterIds.Select(FindMatter).Select(m => QueryParser.Parse(m, query))
                    .SelectMany(p => p.Errors.Zip(p.Offsets, (message, offset) => new { message, offset }))
                    .Distinct().ToList();
                if (errors.Count > 0)
                {
                    response.InvalidQueries.Add(new QueryValidationResultDto
                    {
                        Query = query,
                        ErrorMessages = errors.Select(e => e.message).ToList(),
                        ErrorOffsets = errors.Select(e => e.offset).ToList()
                    });
                }
            }
            return response;
        }

        private Matter FindMatter(long matterId)
        {
            return matters.FirstOrDefault(m => m.Id == matterId) ?? throw new FaultException("Matter " + matterId + " does not exist");
        }
    }
}
