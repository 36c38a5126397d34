/*
 * Calls an action once per ordering of a list, n! times, by backtracking: each recursion level
 * fills one position with an index not yet flagged in useArray, recurses, then clears the flag for
 * the next branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class PermutationGenerator
    {
        public static void ForAllPermutations<T>(this IList<T> collection, Action<IEnumerable<T>> actions)
        {
            Guard.NotNull(collection, "collection");

            Generate(collection, new bool[collection.Count], new int[collection.Count], 0, actions);
        }

        private static void Generate<T>(
            IList<T>             collection,
            bool[]               useArray,
            int[]                indexes,
            long                 currentElementIndex,
            Action<IEnumerable<T>> action)
        {
            if (currentElementIndex == collection.Count)
            {
                // The sequence is a lazy view over the shared indexes array, which later branches
                // overwrite, so the action must consume it before returning. An empty list gets
                // exactly one empty ordering.
                action(indexes.Select(i => collection[i]));
            }
            else
            {
                for (var index = 0; index < collection.Count; index++)
                {
                    if (!useArray[index])
                    {
                        useArray[index] = true;
                        indexes[currentElementIndex] = index;

                        Generate(collection, useArray, indexes, currentElementIndex + 1, action);

                        useArray[index] = false;
                    }
                }
            }
        }
    }
}
