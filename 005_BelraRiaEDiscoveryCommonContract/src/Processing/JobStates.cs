using System;

namespace BelraRia.EDiscovery.Common.Contracts.Processing
{
    /// <summary>
    /// Job state helper class.
    /// </summary>
    public static class JobStates
    {
        /// <summary>
        /// The scheduled.
        /// </summary>
        public const int Scheduled = 0;

        /// <summary>
        /// The in progress.
        /// </summary>
        public const int InProgress = 1;

        /// <summary>
        /// The stopped by user.
        /// </summary>
        public const int StoppedByUser = 2;

        /// <summary>
        /// The completed.
        /// </summary>
        public const int Completed = 3;

        /// <summary>
        /// Passive state, listed with Completed and StoppedByUser.
        /// </summary>
        public const int Canceled = 4;

        /// <summary>
        /// Counts as both active and progress, so the progress bar is still shown while it runs.
        /// </summary>
        public const int LegalReviewCompleting = 5;

        /// <summary>
        /// Active state ids.
        /// </summary>
        public static readonly int[] ActiveStates =
        {
            InProgress,
            Scheduled,
            LegalReviewCompleting
        };

        /// <summary>
        /// Passive states
        /// </summary>
        public static readonly int[] PassiveStates =
        {
            Completed,
            Canceled,
            StoppedByUser,
        };

        /// <summary>
        /// Progress state (should display progress bar)
        /// </summary>
        public static readonly int[] ProgressStates =
        {
            InProgress,
            LegalReviewCompleting
        };

        /// <summary>
        /// Get state name by the state ID.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns>State name.</returns>
        public static string GetStateName(int state)
        {
            JobStateId stateId;

            // Unknown values give a marker text instead of throwing, so display code can show any
            // stored number.
            if (TryGetJobStateId(state, out stateId))
            {
                return stateId.ToString();
            }

            return "WRONG JOB STATE";
        }

        /// <summary>
        /// Throws for any value that JobStateId does not define; use TryGetJobStateId when bad
        /// input is expected.
        /// </summary>
        public static JobStateId GetJobStateId(int state)
        {
            JobStateId stateId;
            if (!TryGetJobStateId(state, out stateId))
            {
                throw new Exception($"{nameof(JobStateId)} with value {state} is not defined");
            }
            return stateId;
        }

        public static bool TryGetJobStateId(int state, out JobStateId stateId)
        {
            // Enum.IsDefined with an int only matches exact defined values, so a value of 7 fails
            // here.
            if(Enum.IsDefined(typeof(JobStateId), state))
            {
                stateId = (JobStateId)state;
                return true;
            }

            // Any value, not important
            stateId = JobStateId.Scheduled;
            // The out value is Scheduled on failure and must not be read when false is returned.
            return false;
        }
    }
}
