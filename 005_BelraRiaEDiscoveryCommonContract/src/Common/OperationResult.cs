/*
 * Generic result wrapper that pairs an IsCompleted flag with a typed Result; no constructor sets
 * either one.
 */
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [DataContract]
    public class OperationResult<T>
    {
        [DataMember]
        public bool IsCompleted { get; set; }

        [DataMember]
        public T Result { get; set; }
    }
}
