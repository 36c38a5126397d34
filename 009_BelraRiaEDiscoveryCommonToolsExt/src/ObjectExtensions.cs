using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{

    public static partial class ObjectExtensions
    {
        /// <summary>
        /// Objects compare
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool SmartEquals(object obj1, object obj2)
        {
            // Reference equality comes first, so two nulls or the same instance return true before
            // any of the looser rules run.
            if (obj1 == obj2)
            {
                return true;
            }

            // A string that is empty or only whitespace counts as equal to null, in either
            // argument position, so a blank text field matches a missing value.
            if( (obj1 is string && (obj1 as string).Trim()==string.Empty && obj2==null) || (obj2 is string && (obj2 as string).Trim() == string.Empty && obj1 == null))
            {
                return true;
            }

            if (obj1 == null)
            {
                return false;
            }

            if (obj2 == null)
            {
                return false;
            }

            if (Object.Equals(obj1, obj2))
            {
                return true;
            }

            if (obj1 is string && obj2 is string)
            {
                return String.Equals(obj1 as string, obj2 as string, StringComparison.CurrentCultureIgnoreCase);
            }

            //one is a string, other is not
            if (obj1 is IEnumerable<object> && obj2 is string)
            {
                // A single string matches a sequence when any element of the sequence smart-equals
                // it, so "a" equals { "A", "b" }.
                return (obj1 as IEnumerable<object>).Contains(obj2, new LambdaComparer((a, b)=> SmartEquals(a, b), (a)=> SmartGetHashCode(a)));
            }
            // This mirrors the previous rule with the argument order swapped, which keeps the
            // comparison symmetric for this case.
            if (obj1 is string && obj2 is IEnumerable<object>)
            {
                return (obj2 as IEnumerable<object>).Contains(obj1, new LambdaComparer((a, b) => SmartEquals(a, b), (a) => SmartGetHashCode(a)));
            }

            //both are IEnumerable
            if (obj1 is IEnumerable && obj2 is IEnumerable)
            {
                // Strings are IEnumerable too, but two strings were already handled above, so this
                // branch only sees pairs of non-string sequences.
                return (obj1 as IEnumerable).ItemsEqual(obj2 as IEnumerable, LambdaComparer.Create((a, b) => SmartEquals(a, b)));
            }

            if (obj1 is DateTime && obj2 is DateTime)
            {
                //less than 60 seconds apart
                double diff = (((DateTime)obj1) - ((DateTime)obj2)).TotalMinutes;
                // Truncating toward zero treats any two values less than one minute apart as
                // equal. For example 10:00:59 and 10:00:01 give 0.97 minutes, which truncates to
                // 0.
                return (int)diff == 0;
            }

            var type1 = obj1.GetType();
            var type2 = obj2.GetType();

            //both values
            if (type1 != type2 && type1.IsValueType && type2.IsValueType)
            {
                if (!(obj1 is IConvertible))
                {
                    return false;
                }

                if (!(obj2 is IConvertible))
                {
                    return false;
                }

                // Each value is converted into the other's type using the current UI culture, and
                // both must match, so the result does not depend on the argument order. For example
                // an Int64 of 5 and an Int32 of 5 are equal, while 6L and 5.5 are not (5.5 rounds
                // to 6L, but 6L is not 5.5). A value that does not convert or fit is not equal.
                try
                {
                    return Object.Equals(obj1, System.Convert.ChangeType(obj2, type1, CultureInfo.CurrentUICulture))
                        && Object.Equals(obj2, System.Convert.ChangeType(obj1, type2, CultureInfo.CurrentUICulture));
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is OverflowException)
                {
                    return false;
                }
            }

            // Values of the same type that failed Object.Equals, and mixes of reference types, end
            // up here.
            return false;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <param name="obj1">The obj1.</param>
        /// <returns></returns>
        public static int SmartGetHashCode(object obj1)
        {
            // Blank strings equal null, so they share its hash.
            if (IsNullOrWhiteSpaceString(obj1))
            {
                return 0;
            }

            if (obj1 is string)
            {
                // Lower-casing makes case variants hash alike, matching the ignore-case string
                // comparison.
                return (obj1 as string).ToLower().GetHashCode();
            }

            if (obj1 is IEnumerable)
            {
                // Each item is hashed recursively, so nested sequences are hashed in the same
                // loose way.
                return (obj1 as IEnumerable).GetItemsHashCode(SmartGetHashCode);
            }

            if (obj1 is DateTime)
            {
                // Dates less than a minute apart are equal, and such steps chain across any
                // minute boundary, so every date gets the same hash.
                return typeof(DateTime).GetHashCode();
            }

            // Numbers of different types that SmartEquals converts into each other hash by their
            // value as a double; a char by its code, a bool as 0 or 1.
            var typeCode = System.Convert.GetTypeCode(obj1);
            if (typeCode >= TypeCode.Boolean && typeCode <= TypeCode.Decimal)
            {
                return System.Convert.ToDouble(obj1 is char ? (int)(char)obj1 : obj1).GetHashCode();
            }

            return obj1.GetHashCode();
        }

        /// <summary>
        /// Gets the instance unique hash code.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static int GetInstanceUniqueHashCode(object obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // This gives an identity-based hash that ignores any GetHashCode override.
            return RuntimeHelpers.GetHashCode(obj);
        }

        /// <summary>
        /// Determines whether [is null or white space string] [the specified obj].
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>
        ///   <c>true</c> if [is null or white space string] [the specified obj]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNullOrWhiteSpaceString(object obj)
        {
            if (obj == null)
            {
                return true;
            }

            // Only strings are checked for whitespace; any other non-null object returns false.
            if (obj is string && string.IsNullOrWhiteSpace(obj as string))
            {
                return true;
            }

            return false;
        }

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
