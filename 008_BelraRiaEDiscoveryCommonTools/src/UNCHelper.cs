/*
 * Reports whether a string parses as an absolute URI that is a UNC path such as \\server\share;
 * strings that do not parse give false.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class UNCHelper
    {
        public static bool IsUncPath(string path)
        {
            Uri uri = null;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
                return uri.IsUnc;
            else
                return false;
        }
    }
}
