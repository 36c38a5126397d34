using System;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    /// <summary>
    /// Equality comparer built from delegates.
    /// </summary>
    public class LambdaComparer : IEqualityComparer<object>
    {
        private readonly Func<object, object, bool> equals;
        private readonly Func<object, int> hash;

        /// <summary>
        /// Initializes a new instance of the <see cref="LambdaComparer"/> class.
        /// </summary>
        /// <param name="equals">The equality test.</param>
        /// <param name="hash">The hash code, which must agree with <paramref name="equals"/>.</param>
        public LambdaComparer(Func<object, object, bool> equals, Func<object, int> hash)
        {
            this.equals = equals;
            this.hash = hash;
        }

        /// <summary>
        /// Creates a comparer from an equality test alone. Every object gets the same hash code, so
        /// hashed lookups always fall through to the equality test.
        /// </summary>
        /// <param name="equals">The equality test.</param>
        /// <returns></returns>
        public static LambdaComparer Create(Func<object, object, bool> equals)
        {
            return new LambdaComparer(equals, _ => 0);
        }

        public new bool Equals(object x, object y)
        {
            return this.equals(x, y);
        }

        public int GetHashCode(object obj)
        {
            return this.hash(obj);
        }
    }
}
