/*
 * Immutable answer from ProcessingAdviser: whether to index, whether to delete, and which
 * processor ids to run, in order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Processing
{
    public struct ProcessingInstruction
    {
        public bool IsIndexingNeeded { get; private set; }
        public bool IsDeletingNeeded { get; private set; }
        public ReadOnlyCollection<string> ProcessorsToInvoke { get; private set; }

        /// <summary>
        /// Calling this() first lets the struct's auto-property setters run before every field is
        /// assigned.
        /// </summary>
        public ProcessingInstruction(bool isIndexingNeeded, bool isDeletingNeeded, IEnumerable<string> processorsToInvoke) : this()
        {
            IsIndexingNeeded = isIndexingNeeded;
            IsDeletingNeeded = isDeletingNeeded;
            // Copied into a new list, so later changes to the argument don't show; a default
            // instance has null here.
            ProcessorsToInvoke = processorsToInvoke.ToList().AsReadOnly();
        }
    }
}
