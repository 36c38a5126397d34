using System.Collections.Generic;

namespace BelraRia.EDiscovery.Collectors.LegalReview.Editor
{
    /// <summary>
    /// One review server by its URL, the IDs of the matters chosen on it, and whether the user may
    /// choose its matters in the editor.
    /// </summary>
    public class LegalReviewSource
    {
        public string Uri { get; set; }

        public List<long> Matters { get; set; }

        public bool IsUserSelectable { get; set; }
    }
}
