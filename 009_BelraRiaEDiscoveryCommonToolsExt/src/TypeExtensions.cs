/*
 * Maps a TypeCode value to the matching System type and gives the default value of any type.
 * CreateTypeInstance returns a Type object, not an instance of it, and returns null when no type
 * fits. GetDefaultValue returns a boxed zero value for value types and null for everything else.
 * The two methods share no state and can be called in any order.
 */
using System;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    /// <summary>
    /// Class TypeExtensions.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Creates the instance of type of Enum TypeCode
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <returns></returns>
        public static Type CreateTypeInstance(this TypeCode typeCode)
        {
            // Each named TypeCode returns typeof its type; a value that names no case, such as
            // (TypeCode)99, falls through to the final null.
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    {
                        return typeof(Boolean);
                    }
                case TypeCode.Byte:
                    {
                        return typeof(Byte);
                    }

                case TypeCode.Char:
                    {
                        return typeof(Char);
                    }

                case TypeCode.DBNull:
                    {
                        return typeof(DBNull);
                    }

                case TypeCode.DateTime:
                    {
                        return typeof(DateTime);
                    }

                case TypeCode.Decimal:
                    {
                        return typeof(Decimal);
                    }
                case TypeCode.Double:
                    {
                        return typeof(Double);
                    }
                // Empty stands for a null reference, so it has no type and gives null, the same
                // result as the fallback.
                case TypeCode.Empty:
                    {
                        return null;
                    }
                case TypeCode.Int16:
                    {
                        return typeof(Int16);
                    }

                case TypeCode.Int32:
                    {
                        return typeof(Int32);
                    }

                case TypeCode.Int64:
                    {
                        return typeof(Int64);
                    }

                // Object covers every non-primitive type, so only typeof(object) can be returned
                // here, not the specific class.
                case TypeCode.Object:
                    {
                        return typeof(object);
                    }
                case TypeCode.SByte:
                    {
                        return typeof(SByte);
                    }

                case TypeCode.Single:
                    {
                        return typeof(Single);
                    }

                case TypeCode.String:
                    {
                        return typeof(String);
                    }

                case TypeCode.UInt16:
                    {
                        return typeof(UInt16);
                    }

                case TypeCode.UInt32:
                    {
                        return typeof(UInt32);
                    }

                case TypeCode.UInt64:
                    {
                        return typeof(UInt64);
                    }
            }

            return null;
        }

        /// <summary>
        /// Gets the default value attribute.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static object GetDefaultValue(this Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (type.IsValueType)
            {
                // Creating a value type without arguments gives its zero value, for example 0 for
                // Int32 or false for Boolean, boxed as object. A Nullable type such as int? is a
                // value type too, but its empty value boxes to null.
                return Activator.CreateInstance(type);
            }


            // Reference types, strings and interfaces among them, default to null.
            return null;
        }
    }
}
