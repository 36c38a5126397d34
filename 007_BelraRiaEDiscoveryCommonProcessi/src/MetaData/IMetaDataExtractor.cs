/*
 * Extracts metadata from a source of type T as string pairs, exposing its property list.
 */
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Processing.MetaData
{
    public interface IMetaDataExtractor<T>
    {
        List<Property<T>> Properties { get; }
        Dictionary<string,string> GetMetaData(T source);
    }
}
