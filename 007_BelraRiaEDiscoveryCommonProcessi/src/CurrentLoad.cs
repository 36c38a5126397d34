using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelraRia.EDiscovery.Common.Tools;

namespace BelraRia.EDiscovery.Common.Processing
{
    /// <summary>
    /// Current load info about performers
    /// </summary>
    [DataContract]
    public class CurrentLoad
    {
        /// <summary>
        /// Constant name value of performer to indicating as multi-threaded. Should not be used as a name for performers.
        /// </summary>
        public static readonly string MultiThreadedPerformerName = "*";

        /// <summary>
        /// Performers load information
        /// </summary>
        public IEnumerable<CurrentPerformerWorkload> PerformersLoad { get { return performer2Load.Values; } }

        /// <summary>
        /// Gets the performer load by its name. Set current performer load.
        /// </summary>
        /// <param name="performerName">Name of the performer.</param>
        /// <returns>Job in stock load</returns>
        public TimeSpan this[string performerName]
        {
            get
            {
                CurrentPerformerWorkload performerLoad;
                // An unknown performer reads as zero load rather than throwing.
                if (performer2Load.TryGetValue(performerName, out performerLoad))
                {
                    return performerLoad.JobInStock;
                }
                return TimeSpan.Zero;
            }
            set
            {
                CurrentPerformerWorkload performerLoad;
                // Setting an unknown performer adds a new entry; a known one has its record
                // updated in place, so references obtained from PerformersLoad see the change.
                if (!performer2Load.TryGetValue(performerName, out performerLoad))
                {
                    performerLoad = new CurrentPerformerWorkload(performerName, value);
                    performer2Load.Add(performerName, performerLoad);
                    return;
                }

                performerLoad.JobInStock = value;
            }
        }

        /// <summary>
        /// Only this dictionary is serialized; PerformersLoad and the indexer are views over it, so
        /// Parse and ToXml round-trip through this field alone.
        /// </summary>
        [DataMember]
        private Dictionary<string, CurrentPerformerWorkload> performer2Load = new Dictionary<string, CurrentPerformerWorkload>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentLoad"/> class.
        /// </summary>
        /// <param name="performersLoad">Performers load information</param>
        public CurrentLoad(IEnumerable<CurrentPerformerWorkload> performersLoad)
        {
            // Duplicate performer names make ToDictionary throw, and a null name throws as a
            // dictionary key.
            performer2Load = performersLoad.ToDictionary(pl => pl.PerformerName);
        }
        
        /// <summary>
        /// Parses an XML string to its object representation
        /// </summary>
        /// <param name="xml">XML to parse</param>
        /// <returns>Object representation of an XML string</returns>
        /// <exception cref="InvalidOperationException">Can be thrown when the passed value has invalid XML format</exception>
        public static CurrentLoad Parse(string xml)
        {
            return SerializationHelper.DeserializeFromString<CurrentLoad>(xml);
        }

        /// <summary>
        /// Serializes the specified <see cref="CurrentLoad"/> to its XML representation 
        /// </summary>
        /// <returns>XML serialized <see cref="CurrentLoad"/></returns>
        public string ToXml()
        {
            // Serializes the whole object including the performer dictionary; Parse is the
            // inverse.
            return SerializationHelper.SerializeToString(this, false);
        }
    }
}
