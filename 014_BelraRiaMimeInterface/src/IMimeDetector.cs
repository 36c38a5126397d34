/*
 * Contract for finding a stream's MIME type, also given its file name.
 */
using System.IO;

namespace BelraRia.Mime.Interface
{
    public interface IMimeDetector
    {
        MimeProcessResult IdentifyMime(Stream byteStream, string fileName);
    }
}
