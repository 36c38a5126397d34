using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools.Extensions
{
    using System;
    using System.Linq;
    using System.Reflection;

    public static class ReflectionExtensions
    {
        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="member">The member.</param>
        /// <param name="inherit">if set to <c>true</c> [inherit].</param>
        /// <returns></returns>
        public static IEnumerable<T> GetAttributes<T>(this MemberInfo member, bool inherit)
        {
            // Attribute.GetCustomAttributes also honours inherit on properties and events, which
            // MemberInfo.GetCustomAttributes ignores.
            return Attribute.GetCustomAttributes(member, inherit).OfType<T>();
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <typeparam name="T">Type of attribute</typeparam>
        /// <param name="member">The member.</param>
        /// <param name="inherit"></param>
        /// <returns></returns>
        public static T GetAttribute<T>(this MemberInfo member, bool inherit = true)
        {
            // SingleOrDefault throws when more than one matching attribute is present, and gives
            // default(T) when there is none.
            return Attribute.GetCustomAttributes(member, inherit).OfType<T>().SingleOrDefault();
        }

        /// <summary>The get property value.</summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">The property name.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>The value</returns>
        public static T GetPropertyValue<T>(this object source, string propertyName)
        {
            // This throws if no public property has this name, or if the name matches more than
            // one property.
            return (T)source.GetType().GetProperty(propertyName).GetValue(source, null);
        }

        /// <summary>Gets field value from the parent hierency</summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">The property name.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>The value</returns>
        public static T GetFieldValue<T>(this object source, string propertyName)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var type = source.GetType();
            FieldInfo result = null;

            // GetField does not return private fields declared on base types, so the loop walks up
            // the hierarchy itself until it finds one.
            while (result == null && type != null)
            {
                result = type.GetField(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                if (result == null)
                {
                    type = type.BaseType;
                }
            }

            if (result == null)
            {
                // Thrown only after every type up to object has been searched.
                throw new Exception("Field not found - targetType: " + source.GetType().FullName + ", propertyName: " + propertyName);
            }

            return (T)result.GetValue(source);
        }

        /// <summary>Gets all properties of inherited type</summary>
        /// <param name="sourceObject">The source object.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>The value of inherited types</returns>
        public static IEnumerable<PropertyInfo> GetPropertiesOfType<T>(this object sourceObject)
        {
            // The filter keeps properties whose declared type is T or derives from it, so each
            // value can be cast to T.
            return sourceObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => typeof(T).IsAssignableFrom(p.PropertyType));
        }

        /// <summary>Gets all properties of inherited type</summary>
        /// <param name="sourceObject">The source object.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>The value of inherited types</returns>
        public static IEnumerable<T> GetPropertiesValueOfType<T>(this object sourceObject)
        {
            return sourceObject.GetPropertiesOfType<T>().Select(p => p.GetValue(sourceObject, new object[] { })).Cast<T>();
        }
    }
}
