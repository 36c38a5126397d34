/*
 * Extension methods that read XML elements and attributes either strictly or with a default.
 * Strict readers throw InvalidOperationException when the element or attribute is missing; the
 * OrDefault variants return the default only when the attribute is absent, so a present but
 * malformed value still throws. Numbers are parsed with XmlConvert, bools with bool.Parse and
 * enums with EnumHelpers.Parse, and the generic readers choose among these by comparing typeof(T).
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class XExtensions
    {
        /// <summary>
        /// XName equality includes the namespace, so an element with the right local name in
        /// another namespace is rejected.
        /// </summary>
        public static void EnsureHasName(this XElement element, XName name)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (element.Name != name)
            {
                throw new ArgumentException("Cannot parse xml: root is unrecognized. Should be: " + name, "element");
            }
        }

        /// <summary>
        /// Returns the first child with the name; the error message shows the name as written,
        /// including any namespace in braces.
        /// </summary>
        public static XElement GetElement(this XElement element, XName name)
        {
            var result = element.Element(name);

            if(result == null)
            {
                throw new InvalidOperationException(string.Format("Cannot parse xml: <{0}> section was not found", name));
            }

            return result;
        }

        public static XAttribute GetAttribute(this XElement element, XName name)
        {
            var result = element.Attribute(name);

            if (result == null)
            {
                throw new InvalidOperationException(string.Format("Cannot parse xml: <{0}> attribute was not found", name));
            }

            return result;
        }

        /// <summary>
        /// Supports bool, double, int, long, string and enum types; the double cast through object
        /// is what lets a concrete value be returned as T.
        /// </summary>
        public static T GetAttribute<T>(this XElement element, XName name)
        {
            if (typeof (T) == typeof (bool))
            {
                return (T) (object) element.GetBoolAttribute(name);
            }
            if (typeof (T) == typeof (double))
            {
                return (T) (object) element.GetDoubleAttribute(name);
            }
            if (typeof (T) == typeof (int))
            {
                return (T) (object) element.GetIntAttribute(name);
            }
            if (typeof (T) == typeof (long))
            {
                return (T) (object) element.GetLongAttribute(name);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)element.GetAttributeValue(name);
            }
            if (typeof(T).IsEnum)
            {
                return element.GetEnumAttribute<T>(name);
            }

            throw new NotSupportedException(string.Format("Convert to type {0} is not supported", typeof(T)));
        }

        /// <summary>
        /// There is no string branch here, so string types reach NotSupportedException; a string
        /// default is read with GetAttributeValueOrDefault instead.
        /// </summary>
        public static T GetAttributeOrDefault<T>(this XElement element, XName name, T defaultValue)
        {
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)element.GetBoolAttributeOrDefault(name, (bool)(object)defaultValue);
            }
            if (typeof(T) == typeof(double))
            {
                return (T)(object)element.GetDoubleAttributeOrDefault(name, (double)(object)defaultValue);
            }
            if (typeof(T) == typeof(int))
            {
                return (T)(object)element.GetIntAttributeOrDefault(name, (int)(object)defaultValue);
            }
            if (typeof(T) == typeof(long))
            {
                return (T)(object)element.GetLongAttributeOrDefault(name, (long)(object)defaultValue);
            }
            if (typeof(T).IsEnum)
            {
                return element.GetEnumAttributeOrDefault(name, defaultValue);
            }

            throw new NotSupportedException(string.Format("Convert to type {0} is not supported", typeof(T)));
        }

        public static string GetAttributeValue(this XElement element, XName name)
        {
            return element.GetAttribute(name).Value;
        }

        public static string GetAttributeValueOrDefault(this XElement element, XName name, string defaultValue)
        {
            return element.GetValueOrDefaultHelper(name, defaultValue, GetAttributeValue);
        }
        
        public static bool GetBoolAttribute(this XElement element, XName name)
        {
            // bool.Parse accepts "true" or "False" in any case with surrounding whitespace, but
            // "1" or "0" throw FormatException.
            return bool.Parse(element.GetAttribute(name).Value);
        }

        public static bool GetBoolAttributeOrDefault(this XElement element, XName name, bool defaultValue)
        {
            return element.GetValueOrDefaultHelper(name, defaultValue, GetBoolAttribute);
        }

        public static double GetDoubleAttribute(this XElement element, XName name)
        {
            // XmlConvert parses the XML Schema format regardless of the current culture: "1.5"
            // parses everywhere, "1,5" throws, and "INF" and "NaN" are accepted.
            return XmlConvert.ToDouble(element.GetAttribute(name).Value);
        }

        public static double GetDoubleAttributeOrDefault(this XElement element, XName name, double defaultValue)
        {
            return element.GetValueOrDefaultHelper(name, defaultValue, GetDoubleAttribute);
        }

        public static int GetIntAttribute(this XElement element, XName name)
        {
            // Values outside the int range throw OverflowException; use the long reader for larger
            // numbers.
            return XmlConvert.ToInt32(element.GetAttribute(name).Value);
        }

        public static int GetIntAttributeOrDefault(this XElement element, XName name, int defaultValue)
        {
            return element.GetValueOrDefaultHelper(name, defaultValue, GetIntAttribute);
        }

        public static long GetLongAttribute(this XElement element, XName name)
        {
            return XmlConvert.ToInt64(element.GetAttribute(name).Value);
        }

        public static long GetLongAttributeOrDefault(this XElement element, XName name, long defaultValue)
        {
            return element.GetValueOrDefaultHelper(name, defaultValue, GetLongAttribute);
        }

        /// <summary>
        /// Case is ignored by default, so "red" can match an enum member named Red.
        /// </summary>
        public static T GetEnumAttribute<T>(this XElement element, XName name, bool ignoreCase = true)
        {
            if (!typeof (T).IsEnum)
            {
                throw new NotSupportedException("Cannot pars non-Enum value");
            }

            return EnumHelpers.Parse<T>(element.GetAttribute(name).Value, ignoreCase);
        }

        public static T GetEnumAttributeOrDefault<T>(this XElement element, XName name, T defaultValue, bool ignoreCase = true)
        {
            if (!typeof (T).IsEnum)
            {
                throw new NotSupportedException("Cannot pars non-Enum value");
            }
            // The presence check comes first, so only a missing attribute yields the default; an
            // unrecognized value still fails in EnumHelpers.Parse.
            return element.Attribute(name) != null ? element.GetEnumAttribute<T>(name, ignoreCase) : defaultValue;
        }

        /// <summary>
        /// The getter runs only when the attribute exists, so an empty value is still parsed, and
        /// "" for an int attribute throws rather than returning the default.
        /// </summary>
        private static T GetValueOrDefaultHelper<T>(this XElement element, XName name, T defaultValue, Func<XElement, XName, T> getValueFunc)
        {
            return element.Attribute(name) != null ? getValueFunc.Invoke(element, name) : defaultValue;
        }
    }
}
