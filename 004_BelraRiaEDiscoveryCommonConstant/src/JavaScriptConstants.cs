/*
 * Holds 2^53 − 1, the largest integer a JavaScript Number represents exactly.
 */
namespace BelraRia.EDiscovery.Common.Constants
{
    public static class JavaScriptConstants
    {
        public const long MaxSafeInteger = 9007199254740991; // Number.MAX_SAFE_INTEGER
    }
}
