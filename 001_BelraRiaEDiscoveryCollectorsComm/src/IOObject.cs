/*
 * Immutable record of one file-system entry: its full name, whether it is a folder, and whether it
 * is readable.
 */
namespace BelraRia.EDiscovery.Collectors.Common
{
    public class IOObject
    {
        public readonly string FullName;
        public readonly bool IsFolder;
        public readonly bool IsReadable;


        public IOObject(string iOFullName, bool isFolder, bool isReadable)
        {
            FullName = iOFullName;
            IsFolder = isFolder;
            IsReadable = isReadable;
        }
    }
}
