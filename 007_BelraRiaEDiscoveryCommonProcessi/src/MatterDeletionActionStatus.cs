/*
 * Four integer status codes, 0 to 3; being static readonly rather than const, they can't serve as
 * switch case labels.
 */
namespace BelraRia.EDiscovery.Common.Processing
{
    public static class MatterDeletionActionStatus
    {
        public static readonly int Scheduled = 0;
        public static readonly int Started = 1;
        public static readonly int Completed = 2;
        public static readonly int Failed = 3;
    }
}
