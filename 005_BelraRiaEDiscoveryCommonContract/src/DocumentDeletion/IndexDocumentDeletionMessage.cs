/*
 * Deletion message specialised to DocumentDeletionInfoDto items, adding no members of its own.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    [DataContract]
    public class IndexDocumentDeletionMessage : DocumentDeletionMessageBase<DocumentDeletionInfoDto> {}
}
