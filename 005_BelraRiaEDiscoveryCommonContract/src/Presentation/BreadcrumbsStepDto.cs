/*
 * Data contract for one breadcrumb step: a key, the navigation target URI and the displayed
 * description.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Presentation
{
    [DataContract]
    public class BreadcrumbsStepDto
    {
        [DataMember]
        public object Key { get; set; }

        [DataMember]
        public string NavigationUri { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
