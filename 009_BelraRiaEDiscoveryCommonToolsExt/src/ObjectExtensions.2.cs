using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    using System;
    using System.Linq;
    using System.Reflection;

    public static partial class ObjectExtensions
    {
        public static TTarget Convert<TTarget, TSource>(this TSource source, Func<TSource, TTarget> convertFunc)
        {
            return convertFunc(source);
        }

        /// <summary>
        /// Converts the specified object to an IEnumerable equipped with the object as single entry.
        /// <para>If the object is null, an empty IEnumerable is returned.</para>
        /// <para>This method can be chained for creating more complex IEnumerables</para>
        /// </summary>
        /// <typeparam name="T">The type of the enumerable</typeparam>
        /// <param name="obj">The object to convert in an Enumerable</param>
        /// <returns></returns>
        public static IEnumerable<T> SingleAsEnumerable<T>(this T obj)
        {
            // The null check keeps null out of the sequence, so a null input gives an empty
            // sequence rather than one with a single null entry.
            return obj != null ? new[] { obj } : Enumerable.Empty<T>();
        }

        public static ICollection<T> SingleAsCollection<T>(this T obj)
        {
            // The returned array is fixed-size, so calling Add or Remove on this collection
            // throws.
            return obj != null ? new[] { obj } : new T[] { };
        }

        /// <summary>
        /// PERF: Converts an object into an T-Array just containing the input objects
        /// This is a very fast version of .Enumerable.Repeat(item).ToArray()
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T[] AsArray<T>(this T obj)
        {
            // Unlike SingleAsEnumerable, a null input is wrapped as a single null entry here.
            return new[] { obj };
        }

        public static List<T> AsList<T>(this T obj)
        {
            // The initial capacity of 4 leaves room for a few Adds before the list has to grow.
            return new List<T>(4) { obj };
        }

        /// <summary>
        /// Converts an object into an iterator. This is similar to AsEnumerable, except that for null 
        /// values the iterator is empty rather than containing the empty value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        /// <remarks>Methods like Concat which expect a non-empty enumerable as single value fail if
        /// you create IEnumerable for a null value. You can then instead use Yield which
        /// doesn't return the null value as a single value that Concat needs as input</remarks>
        public static IEnumerable<T> Yield<T>(this T obj)
        {
            if (obj == null)
            {
                yield break;
            }
            yield return obj;
        }

        /// <summary>
        /// Uses  simple reflection to map a base type as interherited type.
        /// </summary>

        public static T MapToDerived<T, TBase>(this TBase baseObject) where T : TBase, new()
        {
            // Only the properties declared on TBase are copied. Properties that exist only on the
            // derived type keep the values set by their constructor.
            Type type = typeof(TBase);
            T derived = new T();
            foreach (PropertyInfo propertyInfo in type.GetProperties())
            {
                // This throws if any public property of TBase has no setter, or no getter.
                propertyInfo.SetValue(derived, propertyInfo.GetValue(baseObject, null), null);
            }
            return derived;
        }

        /// <summary>
        /// Returns an empty array [] if null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T[] NullSafe<T>(this T[] obj)
        {
            return obj ?? Array.Empty<T>();
        }

        /// <summary>
        /// Returns an empty list [] if null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IList<T> NullSafe<T>(this IList<T> obj)
        {
            // The empty array returned here is read-only through IList, so an Add call on it
            // throws NotSupportedException.
            return obj ?? Array.Empty<T>();
        }

        /// <summary>
        /// Returns an empty list [] if null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static ICollection<T> NullSafe<T>(this ICollection<T> obj)
        {
            return obj ?? Array.Empty<T>();
        }

        /// <summary>
        /// NULL safe extension for IEnumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IEnumerable<T> NullSafe<T>(this IEnumerable<T> obj)
        {
            return obj ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// NULL safe extension 
        /// This extension returns defaultValue if obj is NULL
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">defaultValue</exception>

        public static T NullSafe<T>(this T obj, T defaultValue)
        {
            // A null default would make the fallback pointless, so it is rejected even when obj
            // itself is not null.
            if (defaultValue == null)
            {
                throw new ArgumentNullException(nameof(defaultValue));
            }

            if (obj == null)
            {
                return defaultValue;
            }

            return obj;
        }

        /// <summary>
        /// NULL safe extension for Object
        /// This extension creates new object using Activator.CreateInstance if obj is NULL
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T NullSafe<T>(this T obj) where T : new()
        {
            // For value types obj is never null, so the value is returned unchanged.
            return obj == null ? Activator.CreateInstance<T>() : obj;
        }
    }
}
