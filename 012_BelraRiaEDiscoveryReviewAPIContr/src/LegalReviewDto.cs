/*
 * Declares the data contracts the review service exchanges: request and response bodies, matter
 * and field descriptions, saved query items and per-document records. Most types have a
 * parameterless constructor next to one that only copies its arguments into properties. Members
 * typed object or object[] depend on KnownType attributes, so DataContractSerializer can write and
 * read the concrete DTOs and arrays put in them. A value outside those lists and the serializer's
 * primitives fails to serialize.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.Contracts.V1
{
[DataContract]
public class BatesFieldValueDto
{
public BatesFieldValueDto()
{
}

public BatesFieldValueDto(string batesStart, string batesEnd, ProductionBriefInfoDto productionInfo)
{
BatesStart = batesStart;
BatesEnd = batesEnd;
ProductionInfo = productionInfo;
}

[DataMember]
public string BatesStart { get; set; }

[DataMember]
public string BatesEnd { get; set; }

[DataMember]
public ProductionBriefInfoDto ProductionInfo { get; set; }
}

[DataContract]
public class FieldsCriteriaDto
{
public FieldsCriteriaDto()
{
}

/// <summary>
/// fieldNames defaults to null, so criteria built with only isStar carry no field list.
/// </summary>
public FieldsCriteriaDto(bool isStar, List<string> fieldNames = null)
{
IsStar = isStar;
FieldNames = fieldNames;
}

[DataMember]
public bool IsStar { get; set; }

[DataMember]
public List<string> FieldNames { get; set; }
}

/// <summary>
/// Value and ValueGroup are typed object, and these KnownType entries let a
/// ProductionDocumentInfoFieldValueDto, or an array of them, travel in either.
/// </summary>
[DataContract]
[KnownType(typeof(ProductionDocumentInfoFieldValueDto))]
[KnownType(typeof(ProductionDocumentInfoFieldValueDto[]))]
public class FieldValueInfoDto
{
public FieldValueInfoDto()
{
}

public FieldValueInfoDto(object value, object valueGroup)
{
Value = value;
ValueGroup = valueGroup;
}

[DataMember]
public object Value { get; set; }

[DataMember]
public object ValueGroup { get; set; }
}

[DataContract]
public class ValidateQueriesResponseDto
{
[DataMember]
public List<QueryValidationResultDto> InvalidQueries { get; set; }

/// <summary>
/// Starts with an empty list, so a newly built response reports no invalid queries.
/// DataContractSerializer does not run this constructor when deserializing, so a received message
/// without the element leaves the property null.
/// </summary>
public ValidateQueriesResponseDto()
{
InvalidQueries = new List<QueryValidationResultDto>();
}

/// <summary>
/// Stores the passed list as is, so a null argument leaves InvalidQueries null.
/// </summary>
public ValidateQueriesResponseDto(List<QueryValidationResultDto> invalidQueries)
{
InvalidQueries = invalidQueries;
}
}

[DataContract]
public class QueryValidationResultDto
{
[DataMember]
public string Query { get; set; }

[DataMember]
public List<string> ErrorMessages { get; set; }

[DataMember]
public List<int> ErrorOffsets { get; set; }

public QueryValidationResultDto()
{

}
}

[DataContract]
public class ValidateQueriesRequestDto
{
[DataMember]
public List<long> MatterIds { get; set; }

[DataMember]
public List<string> Queries { get; set; }

public ValidateQueriesRequestDto()
{

}

public ValidateQueriesRequestDto(List<long> matterIds, List<string> queries)
{
MatterIds = matterIds;
Queries = queries;
}
}

[DataContract]
public class GetSnapshotResponseDto
{
[DataMember]
public long SnapshotId { get; set; }

public GetSnapshotResponseDto()
{
}
}

[DataContract]
public class GetQueriesRequestDto
{
public GetQueriesRequestDto()
{

}

public GetQueriesRequestDto(List<long> matterIds, FieldsCriteriaDto allowedDocumentFields)
{
MatterIds = matterIds;
AllowedDocumentFields = allowedDocumentFields;
}

[DataMember]
public List<long> MatterIds { get; set; }

[DataMember]
public FieldsCriteriaDto AllowedDocumentFields { get; set; }
}

[DataContract]
public class GetQueriesResponseDto
{
public GetQueriesResponseDto()
{

}

/// <summary>
/// Keeps the caller's dictionary keyed by long, and stores a null or empty one unchanged.
/// </summary>
public GetQueriesResponseDto(IDictionary<long, List<QueryItemDto>> resultPerMatter)
{
ResultPerMatter = resultPerMatter;
}

[DataMember]
public IDictionary<long, List<QueryItemDto>> ResultPerMatter { get; set; }
}

[DataContract]
[KnownType(typeof(WellKnownFieldsDto))]
public class MatterDefinitionDto
{
[DataMember]
public long MatterId { get; set; }

[DataMember]
public string MatterName { get; set; }

[DataMember]
public WellKnownFieldsDto WellKnownFields { get; set; }

[DataMember]
public List<FieldInfoDto> Fields { get; set; }
}

[DataContract]
public class WellKnownFieldsDto
{
[DataMember]
public string Id { get; set; }

[DataMember]
public string Family { get; set; }

[DataMember]
public string Parent { get; set; }

[DataMember]
public string Path { get; set; }

[DataMember]
public string Name { get; set; }

[DataMember]
public string Extension { get; set; }

[DataMember]
public string MimeType { get; set; }
[DataMember]
public string MimeTypeAndPath { get; set; }

[DataMember]
public string ExtractionPath { get; set; }
[DataMember]
public string ExtractionPathMimeTypes { get; set; }

[DataMember]
public string SourcePath { get; set; }
[DataMember]
public string SourceFamily { get; set; }
[DataMember]
public string SourceExtractionPath { get; set; }
[DataMember]
public string SourceExtractionPathMimeTypes { get; set; }
}

[DataContract]
public class FieldInfoDto
{
[DataMember]
public string FieldName { get; set; }

[DataMember]
public string IndexName { get; set; }
}

[DataContract]
public class MatterInfoDto
{
[DataMember]
public long Id { get; set; }

[DataMember]
public string Name { get; set; }
}

[DataContract]
public class ProductionDocumentInfoFieldValueDto
{
public ProductionDocumentInfoFieldValueDto()
{
}

public ProductionDocumentInfoFieldValueDto(string path, string mimeType)
{
Path = path;
MimeType = mimeType;
}

[DataMember]
public string Path { get; set; }

[DataMember]
public string MimeType { get; set; }
}

[DataContract]
public class QueryItemDto
{
public QueryItemDto()
{
}

/// <summary>
/// timestamp is optional and defaults to null, which leaves Timestamp unset.
/// </summary>
public QueryItemDto(System.Guid queryId, string query, string queryUri, bool isSaved, string savedName,
System.DateTime? timestamp = null)
{
QueryId = queryId;
Query = query;
QueryUri = queryUri;
IsSaved = isSaved;
SavedName = savedName;
Timestamp = timestamp;
}

[DataMember]
public System.Guid QueryId { get; set; }

[DataMember]
public string Query { get; set; }

[DataMember]
public string QueryUri { get; set; }

[DataMember]
public bool IsSaved { get; set; }

[DataMember]
public string SavedName { get; set; }

[DataMember]
public System.DateTime? Timestamp { get; set; }
}

[DataContract]
public class ProductionBriefInfoDto
{
public ProductionBriefInfoDto()
{
}

public ProductionBriefInfoDto(string name, long id, ReviewProductionStateDto state)
{
Name = name;
Id = id;
State = state;
}

[DataMember]
public string Name { get; set; }

[DataMember]
public long Id { get; set; }

[DataMember]
public ReviewProductionStateDto State { get; set; }
}

[DataContract]
public class GetDocumentsResponseDto
{
[DataMember]
public RecordDto[] Records { get; set; }
[DataMember]
public string[] Fields { get; set; }
}

/// <summary>
/// Values is object[], so each cell may be a primitive, one of the listed DTOs or DTO arrays, or an
/// object[] for nesting. A cell of any other type makes serialization fail.
/// </summary>
[DataContract]
[KnownType(typeof(object[]))]
[KnownType(typeof(BatesFieldValueDto))]
[KnownType(typeof(BatesFieldValueDto[]))]
[KnownType(typeof(ProductionDocumentInfoFieldValueDto))]
[KnownType(typeof(ProductionDocumentInfoFieldValueDto[]))]
[KnownType(typeof(FieldValueInfoDto))]
[KnownType(typeof(FieldValueInfoDto[]))]
public class RecordDto
{
public RecordDto()
{
}

/// <summary>
/// Leaves ViewsDownloadLinks null; only its setter fills it.
/// </summary>
public RecordDto(object[] values, bool isVirtual, ReasonIsVirtualDto? reasonIsVirtual, bool isMatched)
{
Values = values;
IsVirtual = isVirtual;
ReasonIsVirtual = reasonIsVirtual;
IsMatched = isMatched;
}

/// <summary>
/// IsRequired makes deserialization throw when the Values element is missing from the message,
/// while the other members fall back to their defaults.
/// </summary>
[DataMember(IsRequired = true)]
public object[] Values { get; set; }

[DataMember]
public bool IsVirtual { get; set; }

/// <summary>
/// Nullable, so a record can carry no reason. The constructor stores whatever reason is passed,
/// whatever isVirtual says.
/// </summary>
[DataMember]
public ReasonIsVirtualDto? ReasonIsVirtual { get; set; }

[DataMember]
public bool IsMatched { get; set; }
[DataMember]
public string[] ViewsDownloadLinks { get; set; }
}

/// <summary>
/// In declaration order the values are 0, 1, 4, 2 and 3. ToChildren is ToParent | Full, 1 | 2 = 3,
/// not a bit of its own. Only these five numbers are enum members, so a value such as 5 fails to
/// serialize.
/// </summary>
[DataContract]
public enum ExpandFamilyModeDto
{
[EnumMember]
None = 0,
[EnumMember]
ToParent = 1 << 0,
[EnumMember]
ToParentSkipMissing = 1 << 2,
[EnumMember]
Full = 1 << 1,
[EnumMember]
ToChildren = ToParent | Full
}
}
