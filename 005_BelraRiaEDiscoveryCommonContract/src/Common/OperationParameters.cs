/*
 * Serializable envelope for an operation call that combines a session id, typed parameters, an
 * optional wait time, a cancellation token and context values. Every constructor runs through the
 * parameterless one, which creates a fresh Context, and may then copy a given context into it.
 */
using System.Runtime.Serialization;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [DataContract]
    public class OperationParameters<T>
    {
        public OperationParameters()
        {
            Context = new OperationContext();
        }

        /// <summary>
        /// Copies each key and value from copyFrom into the new Context, so later changes to
        /// copyFrom's dictionary do not reach this instance; a null copyFrom leaves Context empty.
        /// </summary>
        public OperationParameters(OperationContext copyFrom) : this()
        {
            if (copyFrom == null)
            {
                return;
            }

            foreach (var key in copyFrom.Data.Keys)
            {
                Context.Data[key] = copyFrom.Data[key];
            }
        }

        public OperationParameters(string sessionId, T parameters, int? waitTimeMilliseconds = null, OperationContext copyFrom = null) : this(sessionId, parameters, waitTimeMilliseconds, copyFrom, CancellationToken.None)
        {
        }

        public OperationParameters(string sessionId, T parameters, int? waitTimeMilliseconds, CancellationToken cancellationToken) : this(sessionId, parameters, waitTimeMilliseconds, null, cancellationToken)
        {
        }

        public OperationParameters(string sessionId, T parameters, int? waitTimeMilliseconds, OperationContext copyFrom, CancellationToken cancellationToken) : this(copyFrom)
        {
            SessionId = sessionId;
            Parameters = parameters;
            WaitTimeMilliseconds = waitTimeMilliseconds;
            CancellationToken = cancellationToken;
        }

        [DataMember]
        public string SessionId;

        [DataMember]
        public int? WaitTimeMilliseconds { get; set; }

        [DataMember]
        public T Parameters;

        /// <summary>
        /// The token is not a data member, so it is not serialized: a deserialized instance holds
        /// the default, which equals None, and only the last constructor sets any other value.
        /// </summary>
        public CancellationToken CancellationToken { get; } = CancellationToken.None;

        [DataMember]
        public OperationContext Context { get; set; }

    }
}
