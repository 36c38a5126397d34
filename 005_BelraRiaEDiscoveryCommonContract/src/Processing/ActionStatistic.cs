/*
 * In-memory record without a data contract, pairing an action id with counts.
 */
namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    public class ActionStatistic
    {
        public long Id { get; set; }
        public int DocumentCount { get; set; }
        public long[] PreviousVersionActionIds { get; set; }
    }
}
