using System;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Describes a currently active query
    /// </summary>
    public class QueryItem
    {
        /// <summary>
        /// Timestamp is optional, and a null timestamp is part of equality.
        /// </summary>
        internal QueryItem(string query, Uri queryUri, bool isSaved, string savedName, DateTime? timestamp = null)
        {
            Query = query;
            QueryUri = queryUri;
            IsSaved = isSaved;
            SavedName = savedName;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Construct query from API
        /// </summary>
        public string Query { get; private set; }

        /// <summary>
        /// A relative uri to the query
        /// </summary>
        /// <remarks>
        /// Use it for paging as a base uri
        /// </remarks>
        public Uri QueryUri { get; private set; }

        /// <summary>
        /// Is a query a saved query or not?
        /// </summary>
        public bool IsSaved { get; private set; }

        /// <summary>
        /// If it is a saved query -- what is the name?
        /// </summary>
        /// <remarks>
        /// In V1, it is required for  systems saved queries (i.e having no timestamp)
        /// </remarks>
        public string SavedName { get; private set; }

        /// <summary>
        /// Timestamp on query's start (optional)
        /// </summary>
        public DateTime? Timestamp { get; private set; }

        /// <summary>
        /// Returns a string representation of a query
        /// </summary>
        /// <returns>
        /// String representation of a query
        /// </returns>
        public override string ToString()
        {
            return Query;
        }

        #region Equality checks

        protected bool Equals(QueryItem other)
        {
            // QueryUri takes no part in equality or the hash, so two items that differ only in URI
            // are equal.
            return string.Equals(Query, other.Query) && IsSaved.Equals(other.IsSaved) && string.Equals(SavedName, other.SavedName) && Timestamp.Equals(other.Timestamp);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((QueryItem)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            unchecked
            {
                // The fields are combined with the multiplier 397, and null strings hash to 0.
                // Keep this in step with the fields Equals compares.
                int hashCode = Query != null ? Query.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ IsSaved.GetHashCode();
                hashCode = (hashCode * 397) ^ (SavedName != null ? SavedName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Timestamp.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
