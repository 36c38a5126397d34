/*
 * Serializable custodian keyed by a GUID with a title. IsActiveDirectory is nullable and can be
 * left unknown.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class CustodianDto
    {
        [DataMember]
        public Guid GuidId { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public bool? IsActiveDirectory { get; set; }
    }
}
