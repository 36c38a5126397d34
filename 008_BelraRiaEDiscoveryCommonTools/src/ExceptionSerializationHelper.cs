/*
 * Carries typed data through WCF faults: the data is JSON-serialized into an exception's message
 * and wrapped in an ExceptionDetail, and the two deserializers read it back from Detail.Message.
 */
using System;
using System.ServiceModel;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class ExceptionSerializationHelper
    {
        public static T DeserializeFaultException<T>(this FaultException<ExceptionDetail> exception)
        {
            return SerializationHelper.DeserializeFromJsonString<T>(exception.Detail.Message);
        }

        public static T DeserializeException<T>(this ExceptionDetail detail)
        {
            return SerializationHelper.DeserializeFromJsonString<T>(detail.Message);
        }

        /// <summary>
        /// exFactory must put the JSON string into its exception's Message, because that is the
        /// text that is read back.
        /// </summary>
        public static ExceptionDetail SerializeToExceptionDetail<T, TEx>(T data, Func<string, TEx> exFactory) where TEx : Exception
        {
            return new ExceptionDetail(exFactory(SerializationHelper.SerializeToJsonString(data)));
        }
    }
}
