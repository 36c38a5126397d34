using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Review.API.ClientLibrary
{
    /// <summary>
    /// Represent a specifial value with aditional information
    /// <para>Some values implement this structure as well but may extend it with more information</para>
    /// </summary>
    [DataContract]
    public class FieldValueInfo
    {
        /// <summary>
        /// Initializes a new instance of <see cref="FieldValueInfo"></see>
        /// </summary>
        /// <param name="value">
        /// Stored value
        /// </param>
        /// <param name="valueGroup">
        /// Group of values
        /// </param>
        public FieldValueInfo(object value, object valueGroup)
        {
            // Value may hold another FieldValueInfo or an array. Record.UnpackValue strips these
            // wrappers recursively.
            Value = value;
            ValueGroup = valueGroup;
        }

        /// <summary>
        /// Stored value
        /// </summary>
        [DataMember]
        public object Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Group of values
        /// </summary>
        [DataMember]
        public object ValueGroup
        {
            get;
            private set;
        }
    }
}
