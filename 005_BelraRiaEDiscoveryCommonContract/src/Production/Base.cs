using System.Runtime.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Common.Contracts.Production
{
    /// <summary>
    /// Possible production overall statuses.
    /// </summary>
    [DataContract]
    [TypeScriptEnum]
    public enum ProductionStatusDto
    {
        /// <summary>
        /// Unknown production status
        /// </summary>
        [EnumMember]
        Unknown = 0,

        /// <summary>
        /// Production is waiting in queue
        /// </summary>
        [EnumMember]
        Waiting = 1,

        /// <summary>
        /// Production is generating auto-redactions.
        /// </summary>
        [EnumMember]
        AutoRedactionsGeneration = 2,

        /// <summary>
        /// Production is collecting documents. No produced documents have been generated yet.
        /// </summary>
        [EnumMember]
        Collecting = 3,

        /// <summary>
        /// Production is producing documents.
        /// </summary>
        [EnumMember]
        Producing = 4,

        /// <summary>
        /// Production has been paused by the user
        /// </summary>
        [EnumMember]
        Paused = 5,

        /// <summary>
        /// Production has been cancelled
        /// </summary>
        [EnumMember]
        Canceled = 6,

        /// <summary>
        /// Production is being cancelled.
        /// </summary>
        [EnumMember]
        Cancelling = 7,

        /// <summary>
        /// Production completed
        /// </summary>
        [EnumMember]
        Finished = 8,

        /// <summary>
        /// Production failed
        /// </summary>
        [EnumMember]
        Failed = 9
    }

    /// <summary>
    /// Possible production types.
    /// </summary>
    [DataContract]
    [TypeScriptEnum]
    public enum ProductionTypeDto
    {
        /// <summary>
        /// Regular production.
        /// </summary>
        [EnumMember]
        Regular = 0,

        /// <summary>
        /// Mini production.
        /// </summary>
        [EnumMember]
        MiniProduction = 1
    }
}
