/*
 * Integer constants for matter states from New (0) to Deleting (5), used as plain ints rather than
 * an enum.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public static class MatterState
    {
        public const int New = 0;
        public const int Reserved = 1;
        public const int Deleted = 2;
        public const int Saved = 3;
        public const int Template = 4;
        public const int Deleting = 5;
    }
}
