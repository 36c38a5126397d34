/*
 * Serializable contract carrying a navigation trail as an ordered list of breadcrumb steps.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Presentation
{
    [DataContract]
    public class BreadcrumbsDto
    {
        [DataMember]
        public List<BreadcrumbsStepDto> Steps { get; set; }
    }
}
