namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Matter Information
    /// </summary>
    public class MatterInfo
    {
        /// <summary>
        /// Initializes a new instance of <see cref="MatterInfo"></see>
        /// </summary>
        public MatterInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MatterInfo"></see>
        /// </summary>
        /// <param name="id">
        /// Matter Id
        /// </param>
        /// <param name="name">
        /// Matter  Name
        /// </param>
        public MatterInfo(long id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets or sets a Matter Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets a Matter Name
        /// </summary>
        public string Name { get; set; }

        #region Equality checks

        /// <summary>
        /// Equality and hashing use only Id, so two instances with the same Id but different names
        /// count as equal. Id must stay unchanged while an instance sits in a hash set or
        /// dictionary.
        /// </summary>
        protected bool Equals(MatterInfo other)
        {
            return Id == other.Id;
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
            // An exact type match is required, so a subclass instance never equals a base
            // MatterInfo with the same Id.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((MatterInfo)obj);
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
            return Id.GetHashCode();
        }

        #endregion
    }
}
