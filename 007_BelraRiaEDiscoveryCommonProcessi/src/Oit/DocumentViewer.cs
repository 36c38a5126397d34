/*
 * Constant string keys naming the document viewer version and processing type.
 */
namespace BelraRia.EDiscovery.Common.Processing.Oit
{
    public static class DocumentViewer
    {
        public const string OitVersionKey = "doc_viewer_version";
        public const string OitProcessingType = "doc_viewer_processing";
    }
}
