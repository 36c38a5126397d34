/*
 * Serializable skip/take paging request with an option to ask for a total count; NoPaging leaves
 * both Skip and Take null.
 */
using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [TypeScriptInterface]
    [DataContract]
    public class Paging
    {
        public static Paging NoPaging(bool includeTotalCount = false)
        {
            return new Paging(null, null, includeTotalCount);
        }

        public Paging(long? skip, int? take, bool includeTotalCount)
        {
            Skip = skip;
            // Widens the int? take to long? and keeps null as null; for example, take 10 becomes
            // 10L.
            Take = take == null ? (long?)null : take.Value;
            IncludeTotalCount = includeTotalCount;
        }

        public Paging()
        {

        }


        [DataMember]
        public long? Skip { get; set; }

        [DataMember]
        public long? Take { get; set; }

        [DataMember]
        public bool IncludeTotalCount { get; set; }

        /// <summary>
        /// Equality compares only Skip and Take, so Paging(20, 10, true) equals Paging(20, 10,
        /// false); Equals(object) also requires exactly the same runtime type.
        /// </summary>
        protected bool Equals(Paging other)
        {
            return Skip == other.Skip && Take == other.Take;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Paging)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null part hashes as 0; Skip 20 and Take 10 give (20 * 397) ^ 10 = 7940 ^ 10 =
                // 7950.
                return (Skip.GetHashCode() * 397) ^ Take.GetHashCode();
            }
        }

        public override string ToString()
        {
            return $"Skip: {Skip}; Take: {Take}; IncludeTotalCount: {IncludeTotalCount}";
        }
    }
}
