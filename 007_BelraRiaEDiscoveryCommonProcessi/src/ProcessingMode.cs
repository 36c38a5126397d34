/*
 * Integer codes for processing mode: 0 non-compliant, 1 compliant.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public static class ProcessingMode
    {
        public const int NonCompliant = 0;
        public const int Compliant = 1;
    }
}
