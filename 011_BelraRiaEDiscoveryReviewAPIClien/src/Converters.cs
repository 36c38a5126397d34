/*
 * Converts between client-library types and the contract DTOs in both directions: requests go
 * through a ConvertToDto overload before a facade call, and responses come back through a
 * ConvertFromDto overload. The many same-named overloads are picked by parameter type, and the
 * collection overloads hand each element to a private single-item overload. Most of them return
 * null for null input. Record field values are converted recursively, so arrays and wrapped values
 * nested inside each other all reach client types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraRia.EDiscovery.Review.API.Contracts.V1;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Оffers conversion methods from ClientLibrary objects to corresponding Contract objects and back
    /// </summary>
    internal static class Converters
    {
        /// <summary>
        /// Converts family mode from ClientLibrary to the the contract one
        /// </summary>
        /// <param name="mode">
        /// Family mode to convert
        /// </param>
        /// <returns>
        /// Converted family mode
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If requested mode is unknown
        /// </exception>
        public static ExpandFamilyModeDto ConvertFamilyModeToDto(ExpandFamilyMode mode)
        {
            // Each client mode maps to the contract member of the same name; any other value, such
            // as an integer cast to the enum, reaches the default branch and throws.
            switch (mode)
            {
                case ExpandFamilyMode.None:
                    return ExpandFamilyModeDto.None;
                case ExpandFamilyMode.ToParent:
                    return ExpandFamilyModeDto.ToParent;
                case ExpandFamilyMode.ToParentSkipMissing:
                    return ExpandFamilyModeDto.ToParentSkipMissing;
                case ExpandFamilyMode.Full:
                    return ExpandFamilyModeDto.Full;
                case ExpandFamilyMode.ToChildren:
                    return ExpandFamilyModeDto.ToChildren;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, "Enum value is not supported");
            }
        }

        public static Record[] ConvertFromDto(RecordDto[] dtos)
        {
            if (dtos == null)
            {
                return null;
            }
            // The output array has the same length and order as the input, and a null element
            // stays null because the single-record overload returns null for it.
            return dtos.Select(ConvertFromDto).ToArray();
        }

        private static Record ConvertFromDto(RecordDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            // Values are converted one by one in order, so index i still matches field i of the
            // response.
            return new Record(dto.Values.Select(ConvertFromDto).ToArray(), dto.IsVirtual, (ReasonIsVirtual?)dto.ReasonIsVirtual, dto.IsMatched)
            {
                ViewsDownloadLinks = dto.ViewsDownloadLinks
            };
        }

        /// <summary>
        /// The array check comes first so each element of a multi-valued field is converted
        /// separately. Anything matching none of the checks, including null, strings and numbers,
        /// is returned unchanged.
        /// </summary>
        private static object ConvertFromDto(object value)
        {
            // in replica of a multiple value field (i.e. MetadataObject[]), each value should be converted individually
            var values = value as object[];
            if (values != null)
            {
                return values.Select(ConvertFromDto).ToArray();
            }

            var fieldValueInfoDto = value as FieldValueInfoDto;
            if (fieldValueInfoDto != null)
            {
                // The inner value is converted recursively, but ValueGroup is passed through as
                // is. For example, a FieldValueInfoDto holding a BatesFieldValueDto becomes a
                // FieldValueInfo holding a BatesFieldValue.
                return new FieldValueInfo(ConvertFromDto(fieldValueInfoDto.Value), fieldValueInfoDto.ValueGroup);
            }

            var productionInfoDto = value as ProductionDocumentInfoFieldValueDto;
            if (productionInfoDto != null)
            {
                return new ProductionDocumentInfoFieldValue(productionInfoDto.Path, productionInfoDto.MimeType);
            }

            var batesInfoDto = value as BatesFieldValueDto;
            if (batesInfoDto != null)
            {
                // A Bates value with no production info gets a null ProductionInfo, because the
                // brief-info overload returns null for null.
                return new BatesFieldValue(
                    batesInfoDto.BatesStart,
                    batesInfoDto.BatesEnd,
                    ConvertFromDto(batesInfoDto.ProductionInfo));
            }

            return value;
        }

        private static ProductionBriefInfo ConvertFromDto(ProductionBriefInfoDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // The state is converted by a plain enum cast, so it relies on the numeric values of
            // the two enums lining up.
            return new ProductionBriefInfo(
                dto.Name,
                dto.Id,
                (ReviewProductionState)dto.State);
        }

        public static IList<MatterInfo> ConvertFromDto(IList<MatterInfoDto> dto)
        {
            if (dto == null)
            {
                return null;
            }
            // Null matter entries stay null in the returned list.
            return dto.Select(ConvertFromDto).ToList();
        }

        internal static ValidateQueriesResponse ConvertFromDto(ValidateQueriesResponseDto resultDto)
        {
            if (resultDto == null)
            {
                return null;
            }

            // New lists are built from the DTO's lists, so the response does not share list
            // instances with the DTO.
            return new ValidateQueriesResponse()
            {
                InvalidQueries = resultDto.InvalidQueries.Select(q => new QueryValidationResult()
                {
                    ErrorOffsets = new List<int>(q.ErrorOffsets),
                    ErrorMessages = new List<string>(q.ErrorMessages),
                    Query = q.Query
                }).ToList()
            };
        }

        internal static ValidateQueriesRequestDto ConvertToDto(ValidateQueriesRequest request)
        {
            if (request == null)
            {
                return null;
            }

            // The List constructor copies each collection and throws ArgumentNullException if
            // MatterIds or Queries is null.
            return new ValidateQueriesRequestDto()
            {
                MatterIds = new List<long>(request.MatterIds),
                Queries = new List<string>(request.Queries),
            };

        }

        private static MatterInfo ConvertFromDto(MatterInfoDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            return new MatterInfo(dto.Id, dto.Name);
        }

        public static GetQueriesRequestDto ConvertToDto(GetQueriesRequest request)
        {
            if (request == null)
            {
                return null;
            }
            // The GetQueriesRequest constructor has already replaced null matter ids with an empty
            // list and null criteria with FieldsCriteria(true), so both arguments are set when the
            // request came from that constructor.
            return new GetQueriesRequestDto(request.MatterIds.ToList(), ConvertToDto(request.AllowedDocumentFields));
        }

        private static FieldsCriteriaDto ConvertToDto(FieldsCriteria criteria)
        {
            if (criteria == null)
            {
                return null;
            }
            // FieldNames is never null when built through the FieldsCriteria constructor, which
            // substitutes an empty list.
            return new FieldsCriteriaDto(criteria.IsStar, criteria.FieldNames.ToList());
        }

        public static GetQueriesResponse ConvertFromDto(GetQueriesResponseDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            // Each matter's list is cast to IEnumerable to fit the dictionary's value type.
            // Matters missing from the result are handled later by the GetQueriesResponse indexer,
            // which returns an empty list.
            return new GetQueriesResponse(dto.ResultPerMatter.ToDictionary(x => x.Key, x => (IEnumerable<QueryItem>)ConvertFromDto(x.Value)));
        }

        public static List<QueryItem> ConvertFromDto(IEnumerable<QueryItemDto> dtos)
        {
            if (dtos == null)
            {
                return null;
            }
            return dtos.Select(ConvertFromDto).ToList();
        }

        private static QueryItem ConvertFromDto(QueryItemDto dto)
        {
            if (dto == null)
            {
                return null;
            }
            // The query URI must be a relative string: an absolute one makes the Uri constructor
            // throw UriFormatException, and a null one throws ArgumentNullException.
            return new QueryItem(dto.Query, new Uri(dto.QueryUri, UriKind.Relative), dto.IsSaved, dto.SavedName, dto.Timestamp);
        }

        internal static MatterDefinition ConvertFromDto(MatterDefinitionDto dto)
        {
            // Every WellKnownFields mapping is copied name by name, and each field becomes a
            // FieldInfo holding its field name and index name.
            return new MatterDefinition()
            {
                MatterId = dto.MatterId,
                MatterName = dto.MatterName,
                Fields = dto.Fields.Select(f => new FieldInfo() { FieldName = f.FieldName, IndexName = f.IndexName }).ToList(),
                WellKnownFields = new WellKnownFields()
                {
                    Id = dto.WellKnownFields.Id,
                    Path = dto.WellKnownFields.Path,
                    Name = dto.WellKnownFields.Name,
                    Extension = dto.WellKnownFields.Extension,
                    MimeType = dto.WellKnownFields.MimeType,
                    MimeTypeAndPath = dto.WellKnownFields.MimeTypeAndPath,
                    Family = dto.WellKnownFields.Family,
                    Parent = dto.WellKnownFields.Parent,
                    ExtractionPath = dto.WellKnownFields.ExtractionPath,
                    ExtractionPathMimeTypes = dto.WellKnownFields.ExtractionPathMimeTypes,
                    SourcePath = dto.WellKnownFields.SourcePath,
                    SourceFamily = dto.WellKnownFields.SourceFamily,
                    SourceExtractionPath = dto.WellKnownFields.SourceExtractionPath,
                    SourceExtractionPathMimeTypes = dto.WellKnownFields.SourceExtractionPathMimeTypes
                }
            };
        }
    }
}
