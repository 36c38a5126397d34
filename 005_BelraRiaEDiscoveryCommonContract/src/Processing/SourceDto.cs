/*
 * Data contract for a source: its GUID, title and the GUID of its custodian; MatterVersionDto
 * carries an array of these.
 */
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    [DataContract]
    public class SourceDto
    {
        [DataMember]
        public Guid GuidId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public Guid CustodianGuidId { get; set; }
    }
}
