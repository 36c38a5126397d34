namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Status of a job action
    /// </summary>
    public static class ActionStatus
    {
        /// <summary>
        /// Scheduled
        /// </summary>
        public const byte Scheduled = 0;

        /// <summary>
        /// Started
        /// </summary>
        public const byte Started = 1;

        /// <summary>
        /// Failed
        /// </summary>
        public const byte Failed = 2;

        /// <summary>
        /// Completed
        /// </summary>
        public const byte Completed = 3;

        /// <summary>
        /// Canceled
        /// </summary>
        public const byte Canceled = 4;
        
        /// <summary>
        /// Skipped
        /// </summary>
        public const byte Skipped = 5;


        /// <summary>
        /// Gets the name of the action by its status
        /// </summary>
        /// <param name="actionStatus">Status of the action.</param>
        /// <returns>Action name.</returns>
        public static string GetActionName(int actionStatus)
        {
            // The cast keeps only the low byte, so 256 maps to Scheduled and 259 to Completed;
            // negative values wrap the same way.
            return GetActionName((byte)actionStatus);
        }

        /// <summary>
        /// Gets the name of the action by its status.
        /// </summary>
        /// <param name="actionStatus">Status of the action.</param>
        /// <returns>Action name.</returns>
        public static string GetActionName(byte actionStatus)
        {
            switch (actionStatus)
            {
                case Scheduled:
                    return "Scheduled";
                case Started:
                    return "Started";
                case Failed:
                    return "Failed";
                case Completed:
                    return "Completed";
                case Canceled:
                    return "Canceled";
                case Skipped:
                    return "Skipped";
                default:
                    // Unknown codes come back as their decimal text, so callers always get a
                    // non-null name and never an exception.
                    return actionStatus.ToString();
            }
        }
    }
}
