/*
 * Response wrapper that carries an optional typed error; the parameterless constructor leaves
 * Error at the default of TError, which is null for reference types.
 */
using System.Runtime.Serialization;

using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [TypeScriptInterface]
    [DataContract]
    public class ErrorAwareResponse<TError>
    {
        public ErrorAwareResponse(TError error)
        {
            
            Error = error;
        }

        public ErrorAwareResponse()
        {
        }
       
        [DataMember]
        public TError Error { get; set; }

    }
}
