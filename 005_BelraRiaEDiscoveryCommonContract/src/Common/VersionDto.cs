/*
 * Major and minor version pair with value equality and a "major.minor" string form, such as "2.3".
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [DataContract]
    public class VersionDto
    {
        public VersionDto()
        {
        }

        public VersionDto(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        [DataMember]
        public int Major { get; set; }

        [DataMember]
        public int Minor { get; set; }

        public string VersionString => $"{Major}.{Minor}";

        public override string ToString()
        {
            return VersionString;
        }

        protected bool Equals(VersionDto other)
        {
            return Major == other.Major && Minor == other.Minor;
        }

        /// <summary>
        /// Returns false for a different runtime type, even a subclass, before it compares Major
        /// and Minor.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((VersionDto)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Version 2.3 hashes to (2 * 397) ^ 3 = 794 ^ 3 = 793; unchecked lets a large
                // Major wrap around instead of throwing in a checked build.
                return (Major * 397) ^ Minor;
            }
        }
    }
}
