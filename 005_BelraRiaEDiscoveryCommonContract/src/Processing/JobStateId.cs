using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Enum for JobState
    /// </summary>
    [TypeScriptEnum]
    public enum JobStateId
    {
        /// <summary>
        /// Job is scheduled.
        /// </summary>
        Scheduled = 0,

        /// <summary>
        /// Job is in process.
        /// </summary>
        InProgress = 1,

        /// <summary>
        /// Job was stopped by user.
        /// </summary>
        StoppedByUser = 2,

        /// <summary>
        /// Job is completed.
        /// </summary>
        Completed = 3,

        /// <summary>
        /// Job is canceled.
        /// </summary>
        Canceled = 4,

        /// <summary>
        /// Decision was made to complete the legal review.
        /// This is a temporary state where a Belraria.Job is being created for
        /// deleted documents that where marked for deletion for the legal review.
        /// After creation this will be changed to LegalReviewCompleted. If that fails
        /// it will go to LegalReview failed.
        /// </summary>
        LegalReviewCompleting = 5,
    }
}
