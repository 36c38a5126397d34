/*
 * Splits a "domain\login" identity at its first backslash: "ab\cd" gives domain "ab" and login
 * "cd", while a string with no backslash gives empty strings for both parts.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class UserDomainTools
    {
        public static string GetDomain(string identity)
        {
            var index = identity.IndexOf("\\", StringComparison.Ordinal);
            if (index <= -1)
            {
                return string.Empty;
            }
            return identity.Substring(0, index);
        }

        public static string GetLogin(string identity)
        {
            var index = identity.IndexOf("\\", StringComparison.Ordinal);
            if (index <= -1)
            {
                return string.Empty;
            }
            return identity.Substring(index + 1, identity.Length - index - 1);
        }
    }
}
