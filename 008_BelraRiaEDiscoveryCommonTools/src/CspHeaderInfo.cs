/*
 * Holds the Content-Security-Policy header name and a default policy value as shared static
 * fields, so callers can send them as one header.
 */
namespace BelraRia.EDiscovery.Common.Tools
{
    public class CspHeaderInfo
    {
        public static readonly string HeaderName = "Content-Security-Policy";
        public static readonly string DefaultValue = "default-src 'self'; frame-src 'self' https://docs.vendor.example; style-src 'self' 'unsafe-inline'; img-src 'self' data:; script-src 'self' 'unsafe-eval' 'unsafe-inline'";
    }
}
