namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    public static class ProductionStatusExtensions
    {
        /// <summary>
        /// Canceled, Finished and Failed are final; any other status means the production may
        /// still change.
        /// </summary>
        public static bool IsTerminalState(this ProductionStatusDto status)
        {
            return status == ProductionStatusDto.Canceled ||
                status == ProductionStatusDto.Finished ||
                status == ProductionStatusDto.Failed;
        }
    }
}
