/*
 * Tells whether a location status is final.
 */
namespace BelraRia.EDiscovery.Common.Contracts.Processing.Locations
{
    public static class LocationStatusExtensions
    {
        public static bool IsFinalStatus(this LocationStatus status)
        {
            // Returns true only for Completed, Failed or Canceled; any other status returns false.
            return (status == LocationStatus.Completed || status == LocationStatus.Failed || status == LocationStatus.Canceled);
        }
    }
}
