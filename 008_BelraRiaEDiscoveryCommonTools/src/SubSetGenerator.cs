/*
 * Yields all 2^n subsets of a list, from empty to full, by counting in binary on a BitArray and
 * emitting the elements whose bits are set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class SubSetGenerator
    {
        public static IEnumerable<IList<T>> GetSubsets<T>(IList<T> set)
        {
            var state = new BitArray(set.Count);
            do
            {
                yield return Enumerable.Range(0, state.Length)
                           .Where(i => state[i])
                           .Select(i => set[i])
                           .ToArray();
            } while (Increment(state));
        }
        /// <summary>
        /// The last index is the lowest bit: e.g. F,T,T becomes T,F,F. Once every bit rolls over it
        /// returns false, and generation stops.
        /// </summary>
        private static bool Increment(BitArray flags)
        {
            int i = flags.Length - 1;
            while (i >= 0 && flags[i])
                flags[i--] = false;
            if (i >= 0)
                flags[i] = true;
            return i >= 0;
        }
    }
}
