using System.Collections;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Compares two sequences item by item, in order, with the given comparer.
        /// </summary>
        /// <param name="first">The first sequence.</param>
        /// <param name="second">The second sequence.</param>
        /// <param name="comparer">The item comparer.</param>
        /// <returns><c>true</c> if both have the same count and each pair of items is equal.</returns>
        public static bool ItemsEqual(this IEnumerable first, IEnumerable second, IEqualityComparer<object> comparer)
        {
            return first.Cast<object>().SequenceEqual(second.Cast<object>(), comparer);
        }

        /// <summary>
        /// Combines the item hash codes in order, so sequences equal by <see cref="ItemsEqual"/>
        /// hash alike when the item hash agrees with the item comparer.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="getHashCode">The item hash code.</param>
        /// <returns></returns>
        public static int GetItemsHashCode(this IEnumerable items, Func<object, int> getHashCode)
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in items)
                {
                    hash = hash * 31 + getHashCode(item);
                }
                return hash;
            }
        }

        /// <summary>
        /// Splits the sequence into chunks of <paramref name="count"/> items, a new chunk starting
        /// every <paramref name="skip"/> items. The last chunks may be shorter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">The source.</param>
        /// <param name="count">The chunk length.</param>
        /// <param name="skip">The number of items between chunk starts.</param>
        /// <returns></returns>
        public static IEnumerable<IList<T>> Buffer<T>(IEnumerable<T> source, int count, int skip)
        {
            var buffers = new Queue<List<T>>();
            int index = 0;
            foreach (var item in source)
            {
                if (index++ % skip == 0)
                {
                    buffers.Enqueue(new List<T>(count));
                }

                foreach (var buffer in buffers)
                {
                    buffer.Add(item);
                }

                if (buffers.Count > 0 && buffers.Peek().Count == count)
                {
                    yield return buffers.Dequeue();
                }
            }

            while (buffers.Count > 0)
            {
                yield return buffers.Dequeue();
            }
        }

        /// <summary>
        /// Returns all items except the last <paramref name="count"/>.
        /// </summary>
        public static IEnumerable<T> SkipLast<T>(this IEnumerable<T> source, int count)
        {
            var pending = new Queue<T>();
            foreach (var item in source)
            {
                pending.Enqueue(item);
                if (pending.Count > count)
                {
                    yield return pending.Dequeue();
                }
            }
        }

        /// <summary>
        /// Joins the items' strings with the separator.
        /// </summary>
        public static string StringJoin<T>(this IEnumerable<T> source, string separator)
        {
            return string.Join(separator, source);
        }

        /// <summary>
        /// Joins the items' strings with the separator.
        /// </summary>
        public static string StringJoin<T>(this IEnumerable<T> source, char separator)
        {
            return string.Join(separator.ToString(), source);
        }

        /// <summary>
        /// Copies the items into a read-only collection.
        /// </summary>
        public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyCollection<T>(source.ToList());
        }

        /// <summary>
        /// Runs the action for each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsNotNullOrEmpty(this string s)
        {
            return !string.IsNullOrEmpty(s);
        }

        public static bool IsNotNullOrEmpty<T>(this ICollection<T> source)
        {
            return source != null && source.Count > 0;
        }

        /// <summary>
        /// Filters out the items matching the predicate.
        /// </summary>
        public static IEnumerable<T> WhereNot<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Where(item => !predicate(item));
        }

        /// <summary>
        /// Projects the items; a null source gives an empty sequence.
        /// </summary>
        public static IEnumerable<TResult> SelectSafe<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            return source == null ? Enumerable.Empty<TResult>() : source.Select(selector);
        }

        /// <summary>
        /// Returns the items not equal to <paramref name="item"/>.
        /// </summary>
        public static IEnumerable<T> ExceptOne<T>(this IEnumerable<T> source, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            return source.Where(x => !comparer.Equals(x, item));
        }

        /// <summary>
        /// Returns the value under the key, adding the one the factory makes when the key is missing.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                value = valueFactory(key);
                dictionary.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// Returns the value under the key, or null when the key is missing.
        /// </summary>
        public static string GetSafe(this IDictionary<string, string> dictionary, string key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// Converts the string to <typeparamref name="T"/> with the type's converter, culture invariant.
        /// </summary>
        /// <returns><c>false</c> if the string can not be converted.</returns>
        public static bool TryChangeType<T>(this string s, out T result)
        {
            try
            {
                result = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(s);
                return true;
            }
            catch (Exception)
            {
                result = default(T);
                return false;
            }
        }
    }
}
