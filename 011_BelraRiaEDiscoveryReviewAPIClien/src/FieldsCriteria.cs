using System.Collections.Generic;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Defines a set of fields to validate queries for
    /// </summary>
    public class FieldsCriteria
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FieldsCriteria"></see>
        /// </summary>
        /// <param name="isStar">
        /// A flag to indicate whether to use all fields
        /// </param>
        /// <param name="fieldNames">
        /// And enumeration of field names
        /// </param>
        public FieldsCriteria(bool isStar, IEnumerable<string> fieldNames = null)
        {
            // A null field list becomes an empty list, so FieldNames is never null. With isStar
            // true the list is usually left empty.
            IsStar = isStar;
            FieldNames = fieldNames ?? new List<string>();
        }

        /// <summary>
        /// A flag to indicate whether to use all fields
        /// </summary>
        public bool IsStar
        {
            get;
            private set;
        }

        /// <summary>
        /// And enumeration of field names
        /// </summary>
        public IEnumerable<string> FieldNames
        {
            get;
            private set;
        }
    }
}
