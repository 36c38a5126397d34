// Stand-in for the platform's date range setting values (Processors.Interface.DataTypes), data
// contracts read with DataContractJsonSerializer.
using System;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Processors.Interface.DataTypes
{
    [DataContract]
    public class DateRange
    {
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Used by FileDateRangeType.Period.
        /// </summary>
        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public FileDateRangeType RangeType { get; set; }
    }

    /// <summary>
    /// A date range applied to one of a file's dates.
    /// </summary>
    [DataContract]
    public class FileDateRange : DateRange
    {
        [DataMember]
        public FileDateProperty FileProperty { get; set; }
    }

    public enum FileDateProperty
    {
        Created,
        Modified,
        Accessed
    }

    public enum FileDateRangeType
    {
        Before,
        After,
        On,
        OnOrBefore,
        OnOrAfter,
        Period
    }
}
