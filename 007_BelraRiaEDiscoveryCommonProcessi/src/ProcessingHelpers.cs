/*
 * Shared helpers: a display id built from a performer's name and configuration, and a merge of
 * matter working-state flags.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

namespace BelraRia.EDiscovery.Common.Processing
{
    public static class ProcessingHelpers
    {
        /// <summary>
        /// Example: name Ocr with configuration Default gives "Ocr (Default)"; a null part becomes
        /// empty text.
        /// </summary>
        public static string GetPerformerFriendlyId(string performerName, string performerConfiguration)
        {
            return performerName + " (" + performerConfiguration + ")";
        }

        /// <summary>
        /// Space flags and availability flags form two groups: a new flag from a group clears all
        /// three flags of that group in the current state, other flags are kept, and the new ones
        /// are ORed in. Example: Available|EnoughSpace merged with WarnSpace gives
        /// Available|WarnSpace. If the current state already holds every bit of newState, including
        /// a newState of 0, it is returned unchanged.
        /// </summary>
        public static MatterWorkingStates MergeMatterWorkingStates(MatterWorkingStates currentState, MatterWorkingStates newState)
        {
            if (currentState.HasFlag(newState))
            {
                // nothing to do
                return currentState;
            }

            if (newState.HasFlag(MatterWorkingStates.SharedLocationEnoughSpace) ||
                newState.HasFlag(MatterWorkingStates.SharedLocationWarnSpace) ||
                newState.HasFlag(MatterWorkingStates.SharedLocationNotEnoughSpace))
            {
                currentState &= ~MatterWorkingStates.SharedLocationEnoughSpace;
                currentState &= ~MatterWorkingStates.SharedLocationWarnSpace;
                currentState &= ~MatterWorkingStates.SharedLocationNotEnoughSpace;
            }

            if (newState.HasFlag(MatterWorkingStates.SharedLocationAvailable) ||
                newState.HasFlag(MatterWorkingStates.SharedLocationUnavailable) ||
                newState.HasFlag(MatterWorkingStates.SharedLocationUnavailableMarkAsDeleted))
            {
                currentState &= ~MatterWorkingStates.SharedLocationAvailable;
                currentState &= ~MatterWorkingStates.SharedLocationUnavailable;
                currentState &= ~MatterWorkingStates.SharedLocationUnavailableMarkAsDeleted;
            }

            currentState |= newState;

            return currentState;
        }
    }
}
