using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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

            // SmartGetHashCode drops the seconds. Two values 30 seconds apart but in different
            // minutes are equal here, yet hash differently.
            if (obj1 is DateTime && obj2 is DateTime)
            {
                //less than 60 seconds apart
                double diff = (((DateTime)obj1) - ((DateTime)obj2)).TotalMinutes;
                // Truncating toward zero treats any two values less than one minute apart as
                // equal. For example 10:00:59 and 10:00:01 give 0.97 minutes, which truncates to
                // 0.
                return (int)diff == 0;
            }

            var type1 = ((object)obj1).GetType();
            var type2 = ((object)obj2).GetType();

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

                // The second value is converted into the first value's type using the current UI
                // culture. For example an Int64 of 5 compared with an Int32 of 5 becomes an Int32
                // of 5, so they are equal. ChangeType can throw when the value does not fit.
                object converted = System.Convert.ChangeType(obj2, type1, CultureInfo.CurrentUICulture);
                return Object.Equals(obj1, converted);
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
            if (obj1 == null)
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
                //seconds are ignored
                var date = ((DateTime)obj1);
                // Truncating to the minute keeps values inside the same minute on one hash.
                return (new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0)).GetHashCode();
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
    }
}
