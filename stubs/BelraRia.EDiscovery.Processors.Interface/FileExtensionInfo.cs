// Stand-in for the platform's file filter entry (Processors.Interface): a file name mask, or a mime
// type when IsMimeType is set.
namespace BelraRia.EDiscovery.Processors.Interface
{
    public class FileExtensionInfo
    {
        public string Extension { get; set; }
        public bool IsMimeType { get; set; }
    }
}
