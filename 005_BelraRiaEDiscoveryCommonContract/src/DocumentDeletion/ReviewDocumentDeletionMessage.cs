/*
 * Deletion message whose items are plain long values; it adds no members.
 */
namespace BelraRia.EDiscovery.Common.Contracts.DocumentDeletion
{
    public class ReviewDocumentDeletionMessage : DocumentDeletionMessageBase<long>
    {
    }
}
