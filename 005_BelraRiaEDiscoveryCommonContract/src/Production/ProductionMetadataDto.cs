/*
 * Serializable list of the fields of a production.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    [DataContract]
    public class ProductionMetadataDto
    {
        [DataMember]
        public IList<FieldDto> ProductionFields { get; set; }

        public ProductionMetadataDto()
        {
            // Starts with an empty list, so callers can add fields without a null check.
            ProductionFields = new List<FieldDto>();
        }
    }
}
