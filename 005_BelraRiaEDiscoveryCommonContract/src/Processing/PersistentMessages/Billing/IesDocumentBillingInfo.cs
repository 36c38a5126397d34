/*
 * Data contract with billing details for one document: its Guid, the entity rule id and type as
 * strings, and the text length.
 */
using System;
using System.Runtime.Serialization;


namespace BelraRia.EDiscovery.Common.Contracts.Processing.PersistentMessages.Billing
{
    [DataContract]
    public class IesDocumentBillingInfo
    {
        [DataMember]
        public Guid DocumentId { get; set; }

        [DataMember]
        public string EntityRuleId { get; set; }

        [DataMember]
        public string EntityRuleType { get; set; }

        [DataMember]
        public int TextLength { get; set; }
    }
}
