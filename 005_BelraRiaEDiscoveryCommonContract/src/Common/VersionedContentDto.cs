/*
 * Serializable wrapper that pairs arbitrary content with a version. The types allowed for Content
 * come from a static registry, which the serializer reads through GetKnownTypes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelraRia.EDiscovery.Common.Contracts.Common
{
    [KnownType(GetKnownTypesMethodName)]
    [DataContract]
    public class VersionedContentDto
    {
        private const string GetKnownTypesMethodName = "GetKnownTypes";

        private VersionDto version;

        private static readonly List<Type> RegisteredKnownTypes = new List<Type>();

        public VersionedContentDto()
        {
        }

        public VersionedContentDto(VersionDto version, object content)
        {
            Version = version;
            Content = content;
        }

        [DataMember]
        public VersionDto Version
        {
            // An unset version reads as a new 1.0 object on every access, so changes made to that
            // returned object are not kept.
            get { return version ?? new VersionDto(1, 0); }
            set { version = value; }
        }

        [DataMember]
        public object Content { get; set; }

        public static IEnumerable<Type> GetKnownTypes()
        {
            return RegisteredKnownTypes;
        }

        /// <summary>
        /// Adds a type only once and ignores repeats; a content type must be registered before
        /// content of that type is serialized or deserialized.
        /// </summary>
        public static void RegisterContentType(Type contentType)
        {
            if (!RegisteredKnownTypes.Contains(contentType))
            {
                RegisteredKnownTypes.Add(contentType);
            }
        }
    }
}
