namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    public static class ProductionStatusExtensions
    {
        /// <summary>
        /// Canceled, Completed and Failed are final; any other status means the production may
        /// still change.
        /// </summary>
        public static bool IsTerminalState(this ProductionStatusDto status)
        {
            return status == ProductionStatusDto.Canceled ||
                status == ProductionStatusDto.Completed ||
                status == ProductionStatusDto.Failed;
        }
    }
}
