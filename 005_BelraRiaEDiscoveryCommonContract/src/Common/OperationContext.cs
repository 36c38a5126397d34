/*
 * Serializable bag of string-to-string operation context values; it starts empty, and
 * OperationParameters copies it entry by entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [DataContract]
    public class OperationContext
    {
        [DataMember]
        public IDictionary<string, string> Data = new Dictionary<string, string>();
    }
}
