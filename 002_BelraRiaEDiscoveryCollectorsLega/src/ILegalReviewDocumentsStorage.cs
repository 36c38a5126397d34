/*
 * Contract for copying a document from a UNC path or a download URL, returning strings.
 */
namespace BelraRia.EDiscovery.Collectors.LegalReview
{
    public interface ILegalReviewDocumentsStorage
    {
        string[] CreateCopyFromUncLocation(string sourceDocPath, string mime);
        string[] CreateCopyFromLegalReviewWebDownload(string url, string mime);
    }
}
