/*
 * Service contract giving MIME results for a named stream or a file stream.
 */
using System.IO;

namespace BelraRia.Mime.Interface
{
    public interface IMimeService
    {
        MimeProcessResult DetermineMimeTypes(Stream stream, string fileName);
        MimeProcessResult DetermineMimeTypes(FileStream stream);
    }
}
