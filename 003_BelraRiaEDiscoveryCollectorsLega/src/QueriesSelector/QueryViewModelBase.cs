using System.Collections.Generic;
using BelraRia.EDiscovery.Collectors.LegalReview.Editor.Common;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor.QueriesSelector
{
    /// <summary>
    /// One row of the queries editor.
    /// </summary>
    public abstract class QueryViewModelBase : ViewModelBase
    {
        public abstract string GetSelectedQuery();

        /// <summary>
        /// Receives the queries chosen in the other rows; a row with a fixed query ignores them.
        /// </summary>
        public virtual void UpdateSelectableItems(HashSet<string> otherSelectedQueries)
        {
        }
    }
}
