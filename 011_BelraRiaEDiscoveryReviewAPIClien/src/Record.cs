using System;
using System.Linq;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// A record represents a viewable document
    /// Also known as Document
    /// </summary>
    public class Record
    {
        /// <summary>
        /// Values is stored as given, not copied. Its length must match
        /// GetDocumentsResponse.Fields, because indexes are positions in Fields.
        /// </summary>
        internal Record(object[] values, bool isVirtual, ReasonIsVirtual? reasonIsVirtual, bool isMatched)
        {
            Values = values;
            IsVirtual = isVirtual;
            ReasonIsVirtual = reasonIsVirtual;
            IsMatched = isMatched;
        }

        /// <summary>
        /// Default constructor. Required for JSON serialization
        /// </summary>
        private Record()
        {
        }

        /// <summary>
        /// Gets or sets values for fields in this record
        /// Array of field values have the same size and corresponding to fields in response 
        /// </summary>
        /// <remarks>The order is the same as <see cref="GetDocumentsResponse.Fields"/></remarks>
        private object[] Values { get; set; }

        /// <summary>
        /// Is document a virtual one?
        /// </summary>
        /// <remarks>If it is, <see cref="ReasonIsVirtual"/> explains why it is virtual</remarks>
        public bool IsVirtual { get; private set; }

        /// <summary>
        /// Explains why document is virtual
        /// </summary>
        public ReasonIsVirtual? ReasonIsVirtual { get; private set; }
                
        /// <summary>
        /// Indicates whether the record is matched (true) or expanded from a matched record (false).
        /// </summary>
        public bool IsMatched { get; private set; }

        /// <summary>
        /// A media view file link per media view index (e.g. "media view 0").
        /// <para>Might not have a link for all indexes if some are loaded.</para>
        /// </summary>
        public string[] ViewsDownloadLinks { get; set; }

        /// <summary>
        /// Provides access to value by field index 
        /// <para>Field index is mapping between field name and index in response. This mapping is the same for all records</para>
        /// </summary>
        /// <param name="index">Field index in response </param>
        /// <returns>Value for this field </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///  If an index is out of range
        /// </exception>
        public object this[int index]
        {
            get
            {
                AssertIndex(index);
                // This returns the stored value still wrapped, for example a FieldValueInfo. Use
                // GetRawValue for the unwrapped value.
                return Values[index];
            }
            set
            {
                AssertIndex(index);
                Values[index] = value;
            }
        }

        /// <summary>
        /// Returns raw value for an index
        /// </summary>
        /// <param name="index">
        /// Field index
        /// </param>
        /// <returns>
        /// Unpackaged value
        /// </returns>
        public object GetRawValue(int index)
        {
            var originalValue = this[index];
            return UnpackValue(originalValue);
        }

        /// <summary>
        /// Returns a value converted to a requested type
        /// </summary>
        /// <typeparam name="T">
        /// Type to converted to
        /// </typeparam>
        /// <param name="index">
        /// Field index
        /// </param>
        /// <returns>
        /// Converted value
        /// </returns>
        public T GetValue<T>(int index)
        {
            // Convert.ChangeType needs an IConvertible value. Array or Bates values throw
            // InvalidCastException, and null works only for reference types.
            return (T)Convert.ChangeType(GetRawValue(index), typeof(T));
        }

        /// <summary>
        /// Unpackage FieldValueInfo value
        /// </summary>
        /// <param name="value">
        /// Value to unpackage if FieldValueInfo
        /// </param>
        /// <returns>
        /// Unpackaged value
        /// </returns>
        public object UnpackValue(object value)
        {
            if (value == null)
            {
                return null;
            }
            // Nested wrappers are unwrapped until a non-FieldValueInfo value is reached.
            if (value is FieldValueInfo)
            {
                return UnpackValue(((FieldValueInfo)value).Value);
            }
            // Any IEnumerable<object>, including object arrays, becomes a new array of unwrapped
            // elements. Strings are not IEnumerable<object>, so they are returned as they are.
            if (value is System.Collections.Generic.IEnumerable<object>)
            {
                return ((System.Collections.Generic.IEnumerable<object>)value).Select(o => UnpackValue(o)).ToArray();
            }
            return value;
        }

        /// <summary>
        /// Gets all raw values
        /// </summary>
        /// <returns>
        /// All unpackaged raw values
        /// </returns>
        public object[] GetAllRawValues()
        {
            var rawValues = new object[Values.Length];
            // Values stays private, so callers always see unwrapped copies. The stored values are
            // never changed.
            for (int i = 0; i < Values.Length; i++)
            {
                rawValues[i] = GetRawValue(i);
            }

            return rawValues;
        }

        /// <summary>
        /// Assert index
        /// </summary>
        /// <param name="index">
        /// Index to check
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///  If an index is out of range
        /// </exception>
        private void AssertIndex(int index)
        {
            // This guards both the indexer and GetRawValue. The valid range is 0 to Values.Length
            // - 1.
            if (index < 0 || index >= Values.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        /// <summary>
        /// Returns a string representation
        /// </summary>
        /// <returns>
        /// A string representation
        /// </returns>
        public override string ToString()
        {
            // Strings are quoted so that empty or comma-holding values stay readable. Null values
            // appear as empty text.
            return "Values: " + string.Join(", ",
                    Values.Select(x => x is string ? $"\"{x}\"" : x));
        }
    }
}
